// Stand-in for the Unity engine: audio as data holders (clips, sources, mixer); nothing is heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	/// <summary>A sound asset; its length in seconds is a setting of the host. Its data is loaded until unloaded (Unity preloads it by default).</summary>
	public class AudioClip : Object
	{
		public float length { get; set; }
		public bool loaded { get; private set; } = true;

		public bool LoadAudioData()
		{
			loaded = true;
			return true;
		}

		public bool UnloadAudioData()
		{
			loaded = false;
			return true;
		}
	}

	/// <summary>Plays a clip: the playing flag, clip, volume, pitch and loop.</summary>
	public class AudioSource : Behaviour
	{
		private float m_volume = 1f;
		private float m_pitch = 1f;
		private bool m_playing;
		private float m_startTime;
		/// <summary>Where the next Play starts, set through time while stopped.</summary>
		private float m_startOffset;

		public AudioClip clip { get; set; }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public bool loop { get; set; }
		public float spatialBlend { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>Playing until Stop, or until the clip's length has passed when not looping; silent while the clip's data is unloaded, heard again once it is loaded.</summary>
		public bool isPlaying
		{
			get
			{
				if (clip != null && !clip.loaded)
				{
					return false;
				}
				if (m_playing && !loop && clip != null && Elapsed > clip.length)
				{
					m_playing = false;
				}
				return m_playing;
			}
		}

		/// <summary>The playback position in seconds (unscaled time since Play, wrapped by the clip length when looping).</summary>
		public float time
		{
			get
			{
				float l_elapsed = Elapsed;
				return loop && clip != null && clip.length > 0f ? l_elapsed % clip.length : l_elapsed;
			}
			set
			{
				if (m_playing)
				{
					m_startTime = (float)Time.realtime - value;
				}
				else
				{
					m_startOffset = value;
				}
			}
		}

		private float Elapsed { get { return m_playing ? (float)Time.realtime - m_startTime : m_startOffset; } }

		public void Play()
		{
			m_playing = true;
			m_startTime = (float)Time.realtime - m_startOffset;
			m_startOffset = 0f;
		}

		public void Stop()
		{
			m_playing = false;
			m_startOffset = 0f;
		}

	}

	/// <summary>A high-pass filter on an audio source (a data holder).</summary>
	public sealed class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; }
		public float highpassResonanceQ { get; set; }
	}

	/// <summary>The audio clock.</summary>
	public static class AudioSettings
	{
		/// <summary>Seconds of unscaled time since start, as the frames run.</summary>
		public static double dspTime { get { return Time.realtime; } }
	}
}

namespace UnityEngine.Audio
{
	/// <summary>A mixer: setting an exposed parameter succeeds; nothing reads it back.</summary>
	public class AudioMixer : Object
	{
		public bool SetFloat(string name, float value)
		{
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
	}
}
