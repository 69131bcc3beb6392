/*
 * Drives one full-screen post-processing material. Each frame OnRenderImage clamps the settings,
 * turns them into shader flags and values, and blits the camera image through the material, or
 * copies it straight through when every effect is off. Update polls up to four XInput pads and
 * runs the countdowns that DoScreenShake and DoControllerRumble start, so shake and rumble switch
 * themselves off. The material and blur buffer are made lazily and released in OnDisable, in the
 * editor as well as in play.
 */
using UnityEngine;
using System.Collections.Generic;
using XInputDotNetPure; // Required in C#

[ExecuteInEditMode]
public class PostProcessing_Manager : MonoBehaviour 
{
	public Shader PostProcessingShader;

	// Aberration
	public float AberrationOffset = 1f;
	
	// Vignette
	public float VignettePower = 1f;
	public Color VignetteColor = Color.black;
	
	// Blur
	public float BlurSize = 1f;
	public int DownSampling = 1;
	
	// Screen Shake
	public float ShakeAmplitudeHorizontal = 1f;
	public float ShakeAmplitudeVertical = 1f;

	// Scratch
	public float ScratchIntensity = 0.25f;
	public float ScratchFPS = 10f;
	public float ScratchJitter = 0.01f;
	
	// Grain
	public float GrainIntensity = 0.2f;
	public float grainSize = 2.0f;

	// Fisheye
	[SerializeField]
	private bool useFisheye = false;
	[SerializeField]
	private float fisheyeX = 0.05f;
	[SerializeField]
	private float fisheyeY = 0.05f;

	// Shader parameters

	private Material mMaterial;
	private Material mMaterial_LightArea;
	/// <summary>
	/// Creates the material from PostProcessingShader on first use and then reuses it;
	/// HideAndDontSave keeps it out of the scene and saved assets.
	/// </summary>
	private Material material {
		get {
			if (mMaterial == null)
			{
				mMaterial = new Material(PostProcessingShader); 
				mMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return mMaterial;
		}
	}
	
	// Effects Switcher's
	public bool IsChromaticAberration;
	public bool IsVignette;
	public bool IsBlur;
	public bool ExtraBlur;
	
	private RenderTexture accumTexture = null;
	private RenderTexture blurTexture = null;

	public bool IsScreenShake = false;

	public bool IsControllerRumble = false;

	public bool IsScratchNoise;
	public Texture ScratchTexture;
	private float ScratchTimeLeft;
	private float ScratchX,ScratchY;
	
	public bool IsGrainNoise = false;
	public Texture GrainTexture;
	
	public bool IsDesaturate = false;

	private float m_screenShakeTimer = 0f;
	private float m_screenShakeDelay = 0f;
	private float m_controllerRumbleTimer = 0f;

	private List<PlayerIndex> m_playerIndexList = new List<PlayerIndex>();
	public float m_rumbleAmplitude = 0f;

	void Update() 
	{
		// The pad list is rebuilt every frame, so DoControllerRumble only reaches pads found
		// connected at the last Update.
		m_playerIndexList.Clear();

		for (int i = 0; i < 4; ++i)
		{
			PlayerIndex playerIndex = (PlayerIndex)i;
			if (GamePad.GetState(playerIndex).IsConnected)
			{
				m_playerIndexList.Add(playerIndex);
			}
		}

		// While a delay is pending the shake stays off and the duration is not spent. Example:
		// duration 0.5 with no delay sets the flag true on the next frame and false once 0.5 s of
		// frame time has passed.
		if (m_screenShakeDelay > 0f)
		{
			IsScreenShake = false;
			m_screenShakeDelay -= Time.deltaTime;
		}
		else if (m_screenShakeTimer > 0f)
		{	
			m_screenShakeTimer -= Time.deltaTime;
			IsScreenShake = (m_screenShakeTimer <= 0f) ? false : true;
		}

		if (m_controllerRumbleTimer > 0f)
		{
			m_controllerRumbleTimer -= Time.deltaTime;
		}
		else
		{
			// After the rumble time runs out, vibration is set to zero on every following frame,
			// not just once.
			m_rumbleAmplitude = 0f;
			DoControllerRumble(m_rumbleAmplitude, 0f);
		}
	}
	
	void OnRenderImage (RenderTexture sourceTexture, RenderTexture destTexture) 
	{
		SanitizeParameters();

		if (PostProcessingShader == null)
		{
			return;
		}
		else if (
			!IsBlur &&
			!IsChromaticAberration && 
			!IsVignette && 
			!IsScreenShake && 
			!IsScratchNoise && 
			!IsGrainNoise &&
			!IsDesaturate)
		{
			Graphics.Blit (sourceTexture, destTexture);
			return;
		}

		// _IsOrignal ends up 1 only when shake or desaturation run with none of blur, aberration,
		// vignette, scratch or grain.
		if (IsScreenShake)
		{
			if (IsBlur || IsChromaticAberration || IsVignette || IsScratchNoise || IsGrainNoise)
			{
				material.SetFloat("_IsOrignal", 0.0f);
			}
			else if (IsScreenShake || IsDesaturate)
			{
				material.SetFloat("_IsOrignal", 1.0f);
			}
			
			// Offsets are up to ±amplitude thousandths of UV, so amplitude 3 gives up to ±0.003,
			// re-rolled each frame.
			material.SetFloat("_ShakeHorizonal", 0.001f * Random.Range(-ShakeAmplitudeHorizontal, + ShakeAmplitudeHorizontal));
			material.SetFloat("_ShakeVerticle", 0.001f * Random.Range(-ShakeAmplitudeVertical, + ShakeAmplitudeVertical));
		}
		else  
		{
			material.SetFloat("_IsOrignal", 0.0f);
			material.SetFloat("_ShakeHorizonal", 0.0f);
			material.SetFloat("_ShakeVerticle", 0.0f);
		}

		if (IsDesaturate)
		{
			material.SetFloat("_IsDesaturate", 1.0f);
			if (
				!IsBlur &&
				!IsChromaticAberration && 
				!IsVignette && 
				!IsScreenShake && 
				!IsScratchNoise && 
				!IsGrainNoise
				)
			{
				material.SetFloat("_IsOrignal", 1.0f);
			}
		}
		else
		{
			material.SetFloat("_IsDesaturate", 0.0f);
		}
		
		// Blur
		if (IsBlur)
		{
			material.SetFloat("_IsBlur", 1.0f);
			material.SetFloat("_BlurSize", BlurSize * 0.0005f);
			
			// The buffer is rebuilt whenever the source size divided by DownSampling changes, e.g.
			// 1920x1080 with DownSampling 2 gives 960x540.
			if (ExtraBlur || DownSampling > 1) 
			{
				if (accumTexture == null || accumTexture.width != sourceTexture.width/DownSampling || 
				    accumTexture.height != sourceTexture.height/DownSampling)
				{
					DestroyImmediate(accumTexture);
					accumTexture = new RenderTexture(sourceTexture.width/DownSampling, sourceTexture.height/DownSampling, 0);
					accumTexture.hideFlags = HideFlags.HideAndDontSave;
				}
				
				// Extra blur runs two material passes through the smaller buffer and writes back
				// into sourceTexture, so the final blit blurs an already blurred image; aberration
				// and vignette are off for these passes so they are not applied more than once.
				if (ExtraBlur) 
				{
					material.SetFloat("_IsAberration", 0.0f);
					material.SetFloat("_IsVignette", 0.0f);
					
					Graphics.Blit(sourceTexture, accumTexture, material);
					Graphics.Blit(accumTexture, sourceTexture, material);
					
					if (IsChromaticAberration)
					{
						material.SetFloat("_IsAberration", 1.0f);
					}
					if (IsVignette)
					{
						material.SetFloat("_IsVignette", 1.0f);
					}
				}
				else
				{
					// Shrinking into the buffer and enlarging back softens the source by itself.
					Graphics.Blit(sourceTexture, accumTexture);
					Graphics.Blit(accumTexture, sourceTexture);
				}
			}
		}
		else
		{
			material.SetFloat("_IsBlur", 0.0f);
		}

		// Chromatic Aberration
		if (IsChromaticAberration) 
		{
			material.SetFloat("_IsAberration", 1.0f);
			// AberrationOffset 3 reaches the shader as 0.01.
			material.SetFloat("_AberrationOffset", AberrationOffset/300.0f);
		}
		else
		{
			material.SetFloat("_IsAberration", 0.0f);
		}

		// Vignette
		if (IsVignette)
		{
			material.SetFloat("_IsVignette", 1.0f);
			material.SetFloat("_VignettePower", VignettePower);
			material.SetColor("_VignetteColor", VignetteColor);
		}
		else
		{
			material.SetFloat("_IsVignette", 0.0f);
		}

		// Scratch Noise
		if (IsScratchNoise)
		{
			material.SetFloat("_IsScratch", 1.0f);
			material.SetTexture("_ScratchTex", ScratchTexture);
			
			// A scratch position is held for a random time below 2/ScratchFPS seconds, up to 0.2 s
			// at 10 FPS, then re-rolled, while jitter adds a small shift every frame.
			if (ScratchTimeLeft <= 0) 
			{
				ScratchTimeLeft = Random.value * 2 / ScratchFPS;
				ScratchX = Random.value;
				ScratchY = Random.value;
			}
			ScratchTimeLeft -= Time.deltaTime;
			// The scale tiles the texture so one texel covers one screen pixel.
			material.SetVector("_ScratchOffsetScale", new Vector4(ScratchX + Random.value*ScratchJitter, ScratchY + Random.value*ScratchJitter,
			                                                   (float)Screen.width/(float)ScratchTexture.width, (float)Screen.height/(float)ScratchTexture.height));
			// Each intensity is drawn between a fifth of its setting and the full setting; the
			// grain block writes this vector again, so with both on the grain draw is used.
			material.SetVector ("_Intensity", new Vector4 (Random.Range (GrainIntensity / 5, GrainIntensity), Random.Range (ScratchIntensity / 5, ScratchIntensity), 0, 0));
		}
		else
		{
			material.SetFloat("_IsScratch", 0.0f);
		}

		// Grain Noise
		if (IsGrainNoise)
		{	
			material.SetFloat("_IsGrain", 1.0f);
			material.SetTexture("_GrainTex", GrainTexture);
			
			// grainSize 2 halves the tiling, so each grain texel spans two screen pixels; the
			// clamp to at least 0.1 keeps this division finite.
			float gs = 1.0f / grainSize;
			material.SetVector("_GrainOffsetScale", new Vector4(Random.value, Random.value,((float)Screen.width / (float)GrainTexture.width) * gs, ((float)Screen.height / (float)GrainTexture.height) * gs));
			material.SetVector ("_Intensity", new Vector4 (Random.Range (GrainIntensity / 5, GrainIntensity), Random.Range (ScratchIntensity / 5, ScratchIntensity), 0, 0));
		}
		else
		{
			material.SetFloat("_IsGrain", 0.0f);
		}
		
		// Fisheye
		if (useFisheye)
		{
			material.SetFloat ("doFisheye", 1f);
			material.SetFloat ("fisheyeX", fisheyeX);
			material.SetFloat ("fisheyeY", fisheyeY);
		}
		else
		{
			material.SetFloat ("doFisheye", 0f);
		}

		Graphics.Blit (sourceTexture, destTexture, material);
	}
	
	void SanitizeParameters() 
	{
		// Clamped every frame before rendering, so out-of-range values are pulled back;
		// DownSampling of at least 1 keeps the buffer size division valid.
		AberrationOffset	= Mathf.Clamp (AberrationOffset, 0.0f, 10.0f);
		VignettePower  		= Mathf.Clamp (VignettePower, 0.0f, 10.0f);
		BlurSize			= Mathf.Clamp(BlurSize, 0.1f, 10.0f);
		DownSampling		= Mathf.Clamp(DownSampling, 1, 8);
		ShakeAmplitudeHorizontal		= Mathf.Clamp(ShakeAmplitudeHorizontal, 1f, 10.0f);
		ScratchIntensity 	= Mathf.Clamp(ScratchIntensity, 0, 5f);
		ScratchFPS 			= Mathf.Clamp(ScratchFPS, 1f, 100);
		ScratchJitter		= Mathf.Clamp(ScratchJitter, 0, 1.0f);
		GrainIntensity 		= Mathf.Clamp (GrainIntensity, 0, 5f);
		grainSize 			= Mathf.Clamp (grainSize, 0.1f, 50f);
		
		// Extra blur only runs inside the blur path, so it is switched off with blur.
		if (!IsBlur) 
		{
			ExtraBlur = false;
		}
	}
	
	void OnDisable () 
	{
		// Destroy is deferred to the end of the frame in play mode; outside play, DestroyImmediate
		// is used.
		if (mMaterial) 
		{
			if(Application.isPlaying)
			{
				Destroy (mMaterial);
				Destroy (accumTexture);
				Destroy (blurTexture);
			}
			else
			{
				DestroyImmediate (mMaterial);
				DestroyImmediate (accumTexture);
				DestroyImmediate (blurTexture);
			}
		}
	}

	public void DoScreenShake(float duration = 0.5f, float screenShakeAmplitude = 3f, float delay = 0f)
	{
		// The rumble uses the horizontal amplitude held before this call, since the new amplitude
		// is stored afterwards.
		if (MainGameController.EnableControllerRumble)
		{
			DoControllerRumble(ShakeAmplitudeHorizontal, duration);
		}
		
		m_screenShakeTimer = duration;
		m_screenShakeDelay = delay;
		ShakeAmplitudeHorizontal = screenShakeAmplitude;
		ShakeAmplitudeVertical = screenShakeAmplitude;
	}

	public void DoControllerRumble(float rumbleAmplitube, float duration = 0.5f)
	{
		m_controllerRumbleTimer = duration;

		m_rumbleAmplitude = rumbleAmplitube;
		
		// Amplitude is taken out of 20 and capped at 1, so amplitude 3 gives 0.15 on both motors.
		float ampPercentage = Mathf.Min(m_rumbleAmplitude / 20f, 1f);
		
		for (int i = 0; i < m_playerIndexList.Count; ++i)
		{
			GamePad.SetVibration(m_playerIndexList[i], ampPercentage, ampPercentage);
		}
	}
}
