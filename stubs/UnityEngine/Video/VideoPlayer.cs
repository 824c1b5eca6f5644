// Stand-in for Unity's VideoPlayer and VideoClip (UnityEngine.Video): a play that lasts the clip's length on the frame driver; nothing is shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    // A placeholder clip: its length is the one its mp4 file's movie header gives, else (unknown) 0 seconds.
    public class VideoClip : Object
    {
        internal double m_Length;

        internal VideoClip()
        {
        }

        public double length => m_Length;

        // The movie header ("mvhd") holds the duration in units of its timescale; version 1 has 64-bit times.
        internal static double Mp4Seconds(byte[] b)
        {
            for (int i = 4; i + 36 <= b.Length; i++)
            {
                if (b[i] != 'm' || b[i + 1] != 'v' || b[i + 2] != 'h' || b[i + 3] != 'd') continue;
                bool v1 = b[i + 4] == 1;
                int at = i + (v1 ? 24 : 16);
                double scale = BigEndian(b, at, 4), duration = BigEndian(b, at + 4, v1 ? 8 : 4);
                return scale > 0 ? duration / scale : 0.0;
            }
            return 0.0;
        }

        private static double BigEndian(byte[] b, int at, int count)
        {
            ulong v = 0;
            for (int i = 0; i < count; i++) v = v << 8 | b[at + i];
            return v;
        }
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
