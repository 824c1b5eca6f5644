// Stand-in for Unity's VideoPlayer and VideoClip (UnityEngine.Video): a play that lasts the clip's length on the frame driver; nothing is shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    // A placeholder clip: its length is unknown here, so it counts as 0 seconds.
    public class VideoClip : Object
    {
        internal VideoClip()
        {
        }

        public double length => 0.0;
    }

    // A play runs on unscaled time from the frame after it starts; once the clip's length has passed (length 0: on
    // that first frame) the play ends and loopPointReached is raised. As in Unity, giving a clip to an enabled player
    // on an active object whose playOnAwake is set starts it.
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private static readonly List<VideoPlayer> s_Playing = new List<VideoPlayer>();

        [SerializeField] private VideoClip m_Clip;
        [SerializeField] private bool m_PlayOnAwake = true;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private double m_Played;
        [NonSerialized] private int m_Frame;

        public event EventHandler loopPointReached;

        public VideoClip clip
        {
            get => m_Clip;
            set
            {
                m_Clip = value;
                if (value == null) Stop();
                else if (m_PlayOnAwake && enabled && gameObject != null && gameObject.activeInHierarchy) Play();
            }
        }

        public bool playOnAwake
        {
            get => m_PlayOnAwake;
            set => m_PlayOnAwake = value;
        }

        public bool isPlaying => m_Playing;

        // Plays the clip from where it was paused, else from its start (with no clip, nothing plays).
        public void Play()
        {
            if (m_Clip == null || m_Playing) return;
            m_Playing = true;
            m_Frame = Time.frameCount;
            StandInUpdater.Register(UpdateAll, () => s_Playing.Clear());
            StandInUpdater.Ensure();
            s_Playing.Add(this);
        }

        public void Pause()
        {
            m_Playing = false;
            s_Playing.Remove(this);
        }

        public void Stop()
        {
            Pause();
            m_Played = 0;
        }

        private static void UpdateAll()
        {
            foreach (var p in s_Playing.ToArray())
            {
                if (p.m_Frame == Time.frameCount) continue;
                if (p == null)
                {
                    s_Playing.Remove(p);
                    continue;
                }
                p.m_Played += Time.unscaledDeltaTime;
                if (p.m_Clip == null || p.m_Played < p.m_Clip.length) continue;
                p.Stop();
                p.loopPointReached?.Invoke(p);
            }
        }
    }
}
