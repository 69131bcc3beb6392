using UnityEngine;
using UnityEngine.Audio;
using System;

/// <summary>
/// One music layer: an AudioSource per clip of the layer, switched on and off with fades. Layers
/// started against the same lead time play in step, because a looping clip joins at the position
/// the shared clock has reached.
/// </summary>
public class MusicSyncBase : MonoBehaviour
{
    #region Enums
    public enum TrackState
    {
        STOPPED,
        FADE_IN,
        ON,
        FADE_OUT,
    }
    #endregion

    #region Attributes
    /// <summary>
    /// Seconds to fade in after ToggleOn; 0 starts at full volume.
    /// </summary>
    [HideInInspector]
    public float FadeInTime = 0f;
    /// <summary>
    /// Seconds to fade out after ToggleOff(false); 0 stops on the next UpdateTrack.
    /// </summary>
    [HideInInspector]
    public float FadeOutTime = 0f;

    private TrackState m_currentState = TrackState.STOPPED;

    private MusicManager.AudioClipInfo[] m_clips = new MusicManager.AudioClipInfo[0];
    private AudioSource[] m_sources = new AudioSource[0];
    private AudioHighPassFilter m_highPass;
    /// <summary>
    /// Lets the owner set its lead time before a layer starts from silence.
    /// </summary>
    private Action m_setLeadTime;

    /// <summary>
    /// Fade level from 0 (silent) to 1 (each clip at its maxVolume).
    /// </summary>
    private float m_fade = 0f;
    /// <summary>
    /// dspTime of the last start from silence; a one-shot layer ends once its clips have played.
    /// </summary>
    private double m_startTime;
    #endregion

    #region Accessors
    public TrackState currentState
    {
        get { return m_currentState; }
    }
    #endregion

    #region Normal Methods
    /// <summary>
    /// Stops the layer and gives it new clips, played through the mixer group. Sources are reused
    /// when the layer is initialised again.
    /// </summary>
    public virtual void Init(MusicManager.AudioClipInfo[] clips, AudioMixerGroup group, Action setLeadTime)
    {
        Stop();

        m_clips = clips;
        m_setLeadTime = setLeadTime;

        if (m_sources.Length < clips.Length)
        {
            AudioSource[] sources = new AudioSource[clips.Length];
            for (int i = 0; i < clips.Length; ++i)
            {
                sources[i] = i < m_sources.Length ? m_sources[i] : gameObject.AddComponent<AudioSource>();
            }
            m_sources = sources;
        }

        for (int i = 0; i < m_sources.Length; ++i)
        {
            m_sources[i].clip = i < clips.Length ? clips[i].clip : null;
            m_sources[i].loop = i < clips.Length && clips[i].isloop;
            m_sources[i].outputAudioMixerGroup = group;
            m_sources[i].volume = 0f;
        }
    }

    /// <summary>
    /// Starts the layer (or turns a fade-out around). From silence, a looping clip starts at the
    /// point leadTime's clock has reached; a negative leadTime means now. One-shot clips start from
    /// their beginning.
    /// </summary>
    public void ToggleOn(double leadTime)
    {
        if (m_currentState == TrackState.ON || m_currentState == TrackState.FADE_IN)
        {
            return;
        }

        if (m_currentState == TrackState.STOPPED)
        {
            if (m_setLeadTime != null)
            {
                m_setLeadTime();
            }

            m_startTime = AudioSettings.dspTime;
            double lead = leadTime < 0 ? m_startTime : leadTime;

            for (int i = 0; i < m_clips.Length; ++i)
            {
                m_sources[i].time = m_clips[i].isloop ? (float)((m_startTime - lead) % m_clips[i].clip.length) : 0f;
                m_sources[i].Play();
            }
        }

        if (FadeInTime > 0f)
        {
            m_currentState = TrackState.FADE_IN;
        }
        else
        {
            m_fade = 1f;
            m_currentState = TrackState.ON;
        }

        ApplyVolume();
    }

    /// <summary>
    /// Ends the layer: at once when immediate, otherwise with a fade over FadeOutTime.
    /// </summary>
    public void ToggleOff(bool immediate)
    {
        if (m_currentState == TrackState.STOPPED)
        {
            return;
        }

        if (immediate)
        {
            Stop();
        }
        else
        {
            m_currentState = TrackState.FADE_OUT;
        }
    }

    /// <summary>
    /// Silences the layer at once.
    /// </summary>
    public void Stop()
    {
        for (int i = 0; i < m_sources.Length; ++i)
        {
            m_sources[i].Stop();
            m_sources[i].volume = 0f;
        }

        m_fade = 0f;
        m_currentState = TrackState.STOPPED;
    }

    /// <summary>
    /// Advances the fades and ends a one-shot layer once all its clips have played. Called every
    /// frame by the owner.
    /// </summary>
    public virtual void UpdateTrack()
    {
        switch (m_currentState)
        {
            case TrackState.FADE_IN:
                m_fade += FadeInTime > 0f ? Time.deltaTime / FadeInTime : 1f;
                if (m_fade >= 1f)
                {
                    m_fade = 1f;
                    m_currentState = TrackState.ON;
                }
                break;
            case TrackState.FADE_OUT:
                m_fade -= FadeOutTime > 0f ? Time.deltaTime / FadeOutTime : 1f;
                if (m_fade <= 0f)
                {
                    Stop();
                    return;
                }
                break;
            case TrackState.ON:
                if (HasFinished())
                {
                    Stop();
                    return;
                }
                break;
            default:
                return;
        }

        ApplyVolume();
    }

    /// <summary>
    /// Sets the layer's high-pass filter: cutoff in Hz and resonance Q.
    /// </summary>
    public void UpdateHighPasses(float cutoffFrequency, float resonance)
    {
        if (m_highPass == null)
        {
            m_highPass = gameObject.AddComponent<AudioHighPassFilter>();
        }

        m_highPass.cutoffFrequency = cutoffFrequency;
        m_highPass.highpassResonanceQ = resonance;
    }

    /// <summary>
    /// A layer with a looping clip never finishes by itself.
    /// </summary>
    private bool HasFinished()
    {
        double played = AudioSettings.dspTime - m_startTime;
        for (int i = 0; i < m_clips.Length; ++i)
        {
            if (m_clips[i].isloop || played < m_clips[i].clip.length)
            {
                return false;
            }
        }
        return true;
    }

    private void ApplyVolume()
    {
        for (int i = 0; i < m_clips.Length; ++i)
        {
            m_sources[i].volume = m_clips[i].maxVolume * MusicManager.MusicMaxVolume * m_fade;
        }
    }
    #endregion
}
