// Stand-in for the Spine runtime (spine-unity): SkeletonAnimation plays animations by name on
// tracks; no skeleton is loaded or drawn. An animation's length comes from the skeleton data where
// it is listed there; a name the data does not list plays as a zero-length animation. Written from
// the project's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>
    /// A named animation and its length in seconds.
    /// </summary>
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
    }

    /// <summary>
    /// The animations a skeleton has.
    /// </summary>
    public class SkeletonData
    {
        public List<Animation> Animations = new List<Animation>();

        /// <summary>
        /// The animation of that name, or null.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }
    }

    /// <summary>
    /// One animation playing, or queued, on a track.
    /// </summary>
    public class TrackEntry
    {
        public TrackEntry(Animation animation, bool loop, float delay)
        {
            Animation = animation;
            Loop = loop;
            TrackTime = -delay;
        }

        public Animation Animation { get; private set; }
        public bool Loop { get; private set; }
        /// <summary>
        /// Seconds played; negative while a queued entry's delay runs.
        /// </summary>
        public float TrackTime { get; internal set; }
    }

    /// <summary>
    /// Tracks of animations. A track's current entry is the first of its list; an entry that does
    /// not loop ends when it has played its length, and the next queued one starts.
    /// </summary>
    public class AnimationState
    {
        private SkeletonData m_data;
        private Dictionary<int, List<TrackEntry>> m_tracks = new Dictionary<int, List<TrackEntry>>();

        public AnimationState(SkeletonData data)
        {
            m_data = data;
        }

        /// <summary>
        /// Plays the animation now on the track, dropping what played or was queued there.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry(animation, loop, 0f);
            m_tracks[trackIndex] = new List<TrackEntry> { entry };
            return entry;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, Find(animationName), loop);
        }

        /// <summary>
        /// Queues the animation after the track's last entry, to start <paramref name="delay"/>
        /// seconds after that one ends; on an empty track it starts after the delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(Find(animationName), loop, delay);
            Track(trackIndex).Add(entry);
            return entry;
        }

        /// <summary>
        /// The entry playing on the track, or null when the track is empty.
        /// </summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            List<TrackEntry> track = Track(trackIndex);
            return track.Count > 0 ? track[0] : null;
        }

        internal void ClearTrack(int trackIndex)
        {
            Track(trackIndex).Clear();
        }

        /// <summary>
        /// Plays every track on by <paramref name="delta"/> seconds.
        /// </summary>
        internal void Update(float delta)
        {
            foreach (List<TrackEntry> track in m_tracks.Values)
            {
                if (track.Count == 0)
                {
                    continue;
                }
                TrackEntry current = track[0];
                current.TrackTime += delta;
                if (!current.Loop && current.TrackTime >= current.Animation.Duration)
                {
                    track.RemoveAt(0);
                }
            }
        }

        private List<TrackEntry> Track(int trackIndex)
        {
            List<TrackEntry> track;
            if (!m_tracks.TryGetValue(trackIndex, out track))
            {
                track = new List<TrackEntry>();
                m_tracks.Add(trackIndex, track);
            }
            return track;
        }

        private Animation Find(string animationName)
        {
            Animation animation = m_data != null ? m_data.FindAnimation(animationName) : null;
            return animation != null ? animation : new Animation(animationName, 0f);
        }
    }
}

/// <summary>
/// The skeleton asset: its data lists the animations.
/// </summary>
public class SkeletonDataAsset : ScriptableObject
{
    private Spine.SkeletonData m_skeletonData = new Spine.SkeletonData();

    public Spine.SkeletonData GetSkeletonData(bool quiet)
    {
        return m_skeletonData;
    }
}

/// <summary>
/// Plays its skeleton's animations on state, one frame of time each Update.
/// </summary>
public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;

    [NonSerialized]
    private Spine.AnimationState m_state;

    public Spine.AnimationState state
    {
        get
        {
            if (m_state == null)
            {
                m_state = new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null);
            }
            return m_state;
        }
    }

    /// <summary>
    /// Name of the animation playing on track 0 (null when none). Setting a name plays it once;
    /// setting null empties the track.
    /// </summary>
    public string AnimationName
    {
        get
        {
            Spine.TrackEntry current = state.GetCurrent(0);
            return current != null ? current.Animation.Name : null;
        }
        set
        {
            if (value == null)
            {
                state.ClearTrack(0);
            }
            else
            {
                state.SetAnimation(0, value, false);
            }
        }
    }

    void Update()
    {
        state.Update(Time.deltaTime);
    }
}
