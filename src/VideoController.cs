/*
 * Plays an intro movie through a dedicated camera owned by a single scene instance. Start
 * registers the instance, hides the three movie renderers, disables the camera and then marks the
 * controller ready. PlayVideo enables the camera and starts a coroutine that waits for the movie
 * texture to load, plays it with its audio, waits for its duration and calls StopVideo. StopVideo
 * stops the coroutine and playback, hides every renderer and disables the camera again.
 */
using UnityEngine;
using System.Collections;


public class VideoController : MonoBehaviour
{
	#region Singleton
	private static VideoController m_instance;
	public static bool IsReady{
		get {return m_instance != null && m_instance.m_initialized;}
	}
	#endregion

	/// <summary>
	/// Stopped means the camera is off; Start and StopVideo switch it off, and PlayVideo switches
	/// it on.
	/// </summary>
	public static bool IsStopped{
		get {return m_instance.m_camera.enabled == false;}
	}

	[SerializeField]
	private Camera m_camera;

	[Header("PC & Editor")]
	[SerializeField]
	private Renderer m_rendererMovieTexture;
	[SerializeField]
	private AudioSource m_movieTextureAudio;

	[Header("PS4")]
	[SerializeField]
	private Renderer m_rendererPS4;
	private static string ps4VideoPath = "streamingAssets/Movies/intro_ps4.mp4";
	private static float ps4VideoDuration = 10f;
	
	[Header("XBOX")]
	[SerializeField]
	private string m_movieFileName;
	[SerializeField]
	private int m_movieWidth;
	[SerializeField]
	private int m_movieHeight;
	[SerializeField]
	private Renderer m_xboxMovieRenderer;
	[SerializeField]
	private AudioSource m_xboxAudioSource;
	
	private bool m_initialized;
	
	void Start()
	{
		if(m_instance == null)
		{
			m_instance = this;
		}
		else if(m_instance != this)
		{
			Destroy(this.gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}
		m_rendererMovieTexture.gameObject.SetActive(false);
		m_rendererPS4.gameObject.SetActive(false);
		m_xboxMovieRenderer.gameObject.SetActive(false);
		m_camera.enabled = false;
		m_initialized = true;
	}

	public static void PlayVideo()
	{
		m_instance.m_camera.enabled = true;
		// Started by name so that StopVideo can stop it with the same string, since stopping by
		// name only affects coroutines started this way.
		m_instance.StartCoroutine("PlayVideoCoroutine");
	}

	private IEnumerator PlayVideoCoroutine()
	{
		{
			m_rendererMovieTexture.gameObject.SetActive(true);
			MovieTexture movie = (MovieTexture)m_rendererMovieTexture.sharedMaterial.mainTexture;
			while(!movie.isReadyToPlay)
				yield return null;
			movie.Play();
			m_movieTextureAudio.Play();
			yield return new WaitForSeconds(movie.duration);
		}
		
		StopVideo();
		yield return null;
	}

	public static void StopVideo()
	{
		m_instance.StopCoroutine("PlayVideoCoroutine");
		
		// PC & Editor
		((MovieTexture)m_instance.m_rendererMovieTexture.sharedMaterial.mainTexture).Stop();
		m_instance.m_movieTextureAudio.Stop();
		m_instance.m_rendererMovieTexture.gameObject.SetActive(false);
		
		// PS4
		m_instance.m_rendererPS4.gameObject.SetActive(false);
		
		// XBOX
		m_instance.m_xboxMovieRenderer.gameObject.SetActive(false);
		
		m_instance.m_camera.enabled = false;
	}
	
	void OnPreRender()
	{
	}
	
	void Update()
	{
	}
}
