// Stand-in for Unity Standard Assets' image effect VignetteAndChromaticAberration: holds its
// settings; nothing is drawn. Written from the project's callers.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Vignette strength, its blur and the colour fringe at the screen edges.
    /// </summary>
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity;
        public float blur;
        public float chromaticAberration;
    }
}
