/*
 * Keeps the game object's name and audioName equal to the assigned clip's name, at Awake and on
 * every gizmo draw, so renaming also happens in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AudioData : MonoBehaviour {

    public AudioClip    audioClip;
    [HideInInspector]
    public string       audioName;
    public float        volumn = 1f;

    void Awake()
    {
        if (audioClip != null)
        {
            this.gameObject.name = audioClip.name;
            this.audioName = audioClip.name;
        }
    }

    /// <summary>
    /// Runs in the editor whenever gizmos are drawn, so swapping the clip renames the object
    /// without entering play mode.
    /// </summary>
    void OnDrawGizmos() { 
        if (audioClip != null)
        {
            this.gameObject.name = audioClip.name;
            this.audioName = audioClip.name;
        }
    }
}
