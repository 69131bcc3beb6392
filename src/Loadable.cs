using System.Collections;
using UnityEngine;

/// <summary>
/// all scripts that load stuff should inherit this class.
/// </summary>
public abstract class Loadable : MonoBehaviour
{
    [SerializeField]
    /// <summary>
    /// must be a value from 0 (start of its‚ loading) to 1 (full load)
    /// </summary>
    public float loadingProgress = 0;

	/// <summary>
	/// Load this instance.
	/// </summary>
    public abstract IEnumerator Load();

	/// <summary>
	/// Gets a value indicating whether this <see cref="Loadable"/> is loaded.
	/// </summary>
	/// <value><c>true</c> if is loaded; otherwise, <c>false</c>.</value>
    public bool IsLoaded
    {
        get
        {
            // A progress of 1 or more counts as loaded.
            return loadingProgress >= 1;
        }
    }
}
