// Stand-in for Unity's AudioSource (UnityEngine): holds clip/volume/loop and a play state; nothing is heard.
using System;

namespace UnityEngine
{
    // A played clip counts as playing for its length (0 when unknown, so until a following frame), or until stopped; a loop plays on.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private double m_StartTime;
        [NonSerialized] private int m_StartFrame;

        public bool isPlaying =>
            m_Playing && clip != null &&
            (loop || Time.frameCount == m_StartFrame || Time.s_Time - m_StartTime < clip.length);

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.s_Time;
            m_StartFrame = Time.frameCount;
        }

        // Plays a clip over the source's own without changing it; nothing is heard.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }
}
