// Stand-in for Unity's Animator and Animation (UnityEngine): they record what was played; there is no animation data.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        [NonSerialized] internal string m_State;
        [NonSerialized] internal int m_PlayFrame;

        public void Play(string stateName)
        {
            // Unity's default normalizedTime is negative infinity, not zero.
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_PlayFrame = Time.frameCount;
        }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] internal string m_Clip;
        [NonSerialized] internal int m_PlayFrame;

        public bool Play()
        {
            return Play(null);
        }

        public bool Play(string animation)
        {
            m_Clip = animation;
            m_PlayFrame = Time.frameCount;
            return true;
        }
    }
}
