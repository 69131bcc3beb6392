using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sound effects through a fixed set of AudioSource channels made at start. A
/// sound takes a free channel; when all are busy it takes the channel of the least important,
/// oldest sound that is not more important than itself, or is dropped. A looping clip plays on one
/// channel only: playing it again updates its volume and pitch. MaxSFXVol scales every effect and
/// is static, so the saved setting holds across scene loads. Clips placed under this object with an
/// AudioData can be found by name.
/// </summary>
public class SoundManager : MonoBehaviour
{
    #region Types
    public enum EImportantLevel
    {
        Low,
        Medium,
        High
    }

    /// <summary>
    /// One sound of a set played by PlayAudioSet.
    /// </summary>
    [System.Serializable]
    public class SFXInfo
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        [Tooltip("Seconds after the set is played that this sound starts.")]
        public float delay = 0f;
    }

    /// <summary>
    /// An AudioSource and the state of the sound on it. volume is before MaxSFXVol and fading.
    /// </summary>
    private class Channel
    {
        public AudioSource source;
        public EImportantLevel level;
        public float volume;
        public float delay;
        public float fade = 1f;
        /// <summary>
        /// Fade per second: positive while fading in, negative while fading out to a stop.
        /// </summary>
        public float fadeSpeed;
        public int playOrder;

        public bool Busy
        {
            get { return delay > 0f || source.isPlaying; }
        }

        public bool Stopping
        {
            get { return fadeSpeed < 0f; }
        }
    }
    #endregion

    #region Attributes
    private static SoundManager m_instance;
    private static float m_maxSFXVol = 0.75f;

    [SerializeField]
    private int m_channelCount = 16;
    [SerializeField, Tooltip("Seconds a stopped sound takes to fade out.")]
    private float m_stopFadeTime = 0.2f;

    private Channel[] m_channels;
    private Dictionary<string, AudioData> m_audioByName = new Dictionary<string, AudioData>();
    private int m_playCounter = 0;
    private bool m_isReady = false;
    #endregion

    #region Accessors
    /// <summary>
    /// True once the channels exist and the named clips are collected.
    /// </summary>
    public static bool IsReady
    {
        get { return m_instance != null && m_instance.m_isReady; }
    }

    public static float MaxSFXVol
    {
        get { return m_maxSFXVol; }
        set
        {
            m_maxSFXVol = value;
            if (m_instance != null)
            {
                for (int i = 0; i < m_instance.m_channels.Length; ++i)
                {
                    ApplyVolume(m_instance.m_channels[i]);
                }
            }
        }
    }
    #endregion

    #region Unity Functions
    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            if (MainGameController.Exists)
            {
                MainGameController.MakeChildOf(gameObject);
            }
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }

        m_channels = new Channel[m_channelCount];
        for (int i = 0; i < m_channelCount; ++i)
        {
            GameObject channelObject = new GameObject("SFX Channel " + i);
            channelObject.transform.parent = transform;
            m_channels[i] = new Channel();
            m_channels[i].source = channelObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// The named clips are collected here, after every AudioData has woken.
    /// </summary>
    void Start()
    {
        AudioData[] audioData = GetComponentsInChildren<AudioData>(true);
        for (int i = 0; i < audioData.Length; ++i)
        {
            if (audioData[i].audioClip != null)
            {
                m_audioByName[audioData[i].audioClip.name] = audioData[i];
            }
        }
        m_isReady = true;
    }

    void Update()
    {
        for (int i = 0; i < m_channels.Length; ++i)
        {
            Channel channel = m_channels[i];
            if (channel.delay > 0f)
            {
                channel.delay -= Time.deltaTime;
                if (channel.delay > 0f)
                {
                    continue;
                }
                channel.delay = 0f;
                channel.source.Play();
            }

            if (channel.fadeSpeed != 0f)
            {
                channel.fade = Mathf.Clamp01(channel.fade + channel.fadeSpeed * Time.deltaTime);
                if (channel.Stopping && channel.fade <= 0f)
                {
                    channel.source.Stop();
                    channel.fadeSpeed = 0f;
                }
                else if (!channel.Stopping && channel.fade >= 1f)
                {
                    channel.fadeSpeed = 0f;
                }
                ApplyVolume(channel);
            }
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// The AudioData under the manager whose clip has this name, or null (with an error) if none.
    /// </summary>
    public static AudioData GetAudioByName(string audioName)
    {
        AudioData result;
        if (!m_instance.m_audioByName.TryGetValue(audioName, out result))
        {
            Debug.LogError("SoundManager: no audio named " + audioName);
        }
        return result;
    }

    /// <summary>
    /// True while the clip plays (or waits for its delay) and is not being stopped.
    /// </summary>
    public static bool IsAudioPlaying(AudioClip clip)
    {
        return m_instance.FindChannel(clip) != null;
    }

    /// <summary>
    /// Plays a sound heard the same everywhere. delay holds it back for that many seconds and
    /// fadeInTime raises it from silence over that many seconds.
    /// </summary>
    public static void Play2DSound(AudioClip clip, float volume = 1f, bool loop = false, float pitch = 1f,
                                   float delay = 0f, float fadeInTime = 0f, EImportantLevel level = EImportantLevel.Medium)
    {
        Channel channel = m_instance.Play(clip, volume, loop, pitch, delay, fadeInTime, level);
        if (channel != null)
        {
            channel.source.spatialBlend = 0f;
        }
    }

    /// <summary>
    /// Plays a sound at a world position that fades with distance from minDistance to maxDistance.
    /// </summary>
    public static void Play3DSound(AudioClip clip, Vector3 position, float volume, bool loop, float pitch,
                                   float minDistance, float maxDistance, AudioRolloffMode rolloffMode,
                                   float delay, float fadeInTime, EImportantLevel level)
    {
        Channel channel = m_instance.Play(clip, volume, loop, pitch, delay, fadeInTime, level);
        if (channel != null)
        {
            channel.source.transform.position = position;
            channel.source.spatialBlend = 1f;
            channel.source.minDistance = minDistance;
            channel.source.maxDistance = maxDistance;
            channel.source.rolloffMode = rolloffMode;
        }
    }

    /// <summary>
    /// Plays every sound of the set, each with its own volume, pitch and delay.
    /// </summary>
    public static void PlayAudioSet(SFXInfo[] audioSet, EImportantLevel level)
    {
        for (int i = 0; i < audioSet.Length; ++i)
        {
            Play2DSound(audioSet[i].clip, audioSet[i].volume, false, audioSet[i].pitch, audioSet[i].delay, 0f, level);
        }
    }

    /// <summary>
    /// Stops every copy of the clip, fading it out unless fadeOut is false.
    /// </summary>
    public static void StopAudioClip(AudioClip clip, bool fadeOut = true)
    {
        for (int i = 0; i < m_instance.m_channels.Length; ++i)
        {
            Channel channel = m_instance.m_channels[i];
            if (channel.source.clip != clip || !channel.Busy)
            {
                continue;
            }

            if (fadeOut && channel.delay <= 0f && m_instance.m_stopFadeTime > 0f)
            {
                if (!channel.Stopping)
                {
                    channel.fadeSpeed = -1f / m_instance.m_stopFadeTime;
                }
            }
            else
            {
                channel.delay = 0f;
                channel.fadeSpeed = 0f;
                channel.source.Stop();
            }
        }
    }
    #endregion

    #region Private Functions
    private Channel Play(AudioClip clip, float volume, bool loop, float pitch, float delay, float fadeInTime, EImportantLevel level)
    {
        // Unity's AudioSource plays nothing without a clip, so an unset sound is skipped.
        if (clip == null)
        {
            return null;
        }

        Channel channel = null;
        if (loop)
        {
            // An already looping clip keeps its channel; a fade-out in progress is called off.
            for (int i = 0; i < m_channels.Length; ++i)
            {
                if (m_channels[i].source.clip == clip && m_channels[i].source.loop && m_channels[i].Busy)
                {
                    channel = m_channels[i];
                    channel.volume = volume;
                    channel.source.pitch = pitch;
                    if (channel.Stopping)
                    {
                        channel.fadeSpeed = 0f;
                        channel.fade = 1f;
                    }
                    ApplyVolume(channel);
                    return channel;
                }
            }
        }

        channel = GetFreeChannel(level);
        if (channel == null)
        {
            return null;
        }

        channel.source.Stop();
        channel.source.clip = clip;
        channel.source.loop = loop;
        channel.source.pitch = pitch;
        channel.level = level;
        channel.volume = volume;
        channel.playOrder = ++m_playCounter;
        channel.fade = fadeInTime > 0f ? 0f : 1f;
        channel.fadeSpeed = fadeInTime > 0f ? 1f / fadeInTime : 0f;
        ApplyVolume(channel);

        channel.delay = delay;
        if (delay <= 0f)
        {
            channel.delay = 0f;
            channel.source.Play();
        }
        return channel;
    }

    /// <summary>
    /// A free channel, else the least important and oldest one not above level, else null.
    /// </summary>
    private Channel GetFreeChannel(EImportantLevel level)
    {
        Channel best = null;
        for (int i = 0; i < m_channels.Length; ++i)
        {
            Channel channel = m_channels[i];
            if (!channel.Busy)
            {
                return channel;
            }
            if (channel.level <= level &&
                (best == null || channel.level < best.level || (channel.level == best.level && channel.playOrder < best.playOrder)))
            {
                best = channel;
            }
        }
        return best;
    }

    /// <summary>
    /// The channel playing the clip that is not being stopped, or null.
    /// </summary>
    private Channel FindChannel(AudioClip clip)
    {
        for (int i = 0; i < m_channels.Length; ++i)
        {
            if (m_channels[i].source.clip == clip && m_channels[i].Busy && !m_channels[i].Stopping)
            {
                return m_channels[i];
            }
        }
        return null;
    }

    private static void ApplyVolume(Channel channel)
    {
        channel.source.volume = channel.volume * channel.fade * m_maxSFXVol;
    }
    #endregion
}
