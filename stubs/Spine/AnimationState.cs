// Stand-in for the Spine runtime's AnimationState, TrackEntry and Skeleton (namespace Spine): tracks of named plays timed on the frame driver; no animation data exists.
using System;
using System.Collections.Generic;

namespace Spine
{
    // No skeleton data exists here: every animation counts as 0 seconds long.
    public class Skeleton
    {
    }

    public class TrackEntry
    {
        internal string m_Name;
        internal TrackEntry m_Next;
        internal float m_StartAt;
        internal int m_Frame = UnityEngine.Time.frameCount;
        internal bool m_Loop;
        internal float m_TrackTime;

        public event AnimationState.TrackEntryDelegate Complete;

        public float TimeScale { get; set; } = 1f;

        // The animation's length in seconds (0: unknown here).
        public float AnimationEnd { get; set; }

        public float mixDuration { get; set; }

        // True once the play has reported Complete (on an update after it started).
        public bool IsComplete { get; internal set; }

        internal void RaiseComplete(AnimationState s)
        {
            IsComplete = true;
            Complete?.Invoke(this);
            s.RaiseComplete(this);
        }

        public override string ToString() => m_Name ?? "<none>";
    }

    // Each track plays one entry at a time; an entry advances from the frame after it began. A play reports Complete
    // on the first Update that takes its track time to its length (0: that first Update); a loop reports Complete
    // each time a whole length passes (once when the length is unknown). End is reported when an entry is replaced or
    // cleared (a finished play stays current, holding its last pose).
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;

        public float TimeScale { get; set; } = 1f;

        internal void RaiseComplete(TrackEntry e) => Complete?.Invoke(e);

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (string.IsNullOrEmpty(animationName)) throw new ArgumentException("animationName must not be empty.", nameof(animationName));
            var entry = new TrackEntry { m_Name = animationName, m_Loop = loop };
            Replace(trackIndex, entry);
            return entry;
        }

        // Queues a play after the track's last one: it starts `delay` seconds into that one, or, for delay <= 0,
        // that many seconds before its end (its end when the length is unknown).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.m_TrackTime = -Math.Max(0f, delay);
                return first;
            }
            while (last.m_Next != null) last = last.m_Next;
            var entry = new TrackEntry { m_Name = animationName, m_Loop = loop };
            entry.m_StartAt = delay > 0f ? delay : Math.Max(0f, last.AnimationEnd + delay);
            last.m_Next = entry;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < m_Tracks.Count; i++) ClearTrack(i);
        }

        public void ClearTrack(int trackIndex)
        {
            var old = GetCurrent(trackIndex);
            if (old == null) return;
            m_Tracks[trackIndex] = null;
            old.m_Next = null;
            End?.Invoke(old);
        }

        private void Replace(int trackIndex, TrackEntry entry)
        {
            while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
            var old = m_Tracks[trackIndex];
            m_Tracks[trackIndex] = entry;
            if (old != null)
            {
                old.m_Next = null;
                End?.Invoke(old);
            }
        }

        // Advances every track by delta seconds (times TimeScale and the entry's TimeScale).
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                var e = m_Tracks[i];
                if (e == null || e.m_Frame == UnityEngine.Time.frameCount) continue;
                float before = e.m_TrackTime;
                e.m_TrackTime += delta * e.TimeScale;
                if (e.m_TrackTime < 0f) continue;
                float length = e.AnimationEnd;
                bool complete;
                if (!e.m_Loop) complete = !e.IsComplete && e.m_TrackTime >= length;
                else if (length > 0f) complete = Math.Floor(e.m_TrackTime / length) > Math.Floor(Math.Max(0f, before) / length);
                else complete = !e.IsComplete;
                if (complete) e.RaiseComplete(this);
                var next = e.m_Next;
                if (m_Tracks[i] == e && next != null && e.m_TrackTime >= next.m_StartAt)
                {
                    next.m_Frame = UnityEngine.Time.frameCount;
                    Replace(i, next);
                }
            }
        }
    }
}
