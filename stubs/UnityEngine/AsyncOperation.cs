// Stand-in for Unity's AsyncOperation (UnityEngine): an operation that the frame driver advances on following frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Subclasses (scene loads, web requests...) override OnFrame, called once per frame from the frame after creation
    // until Complete() is called. The base operation completes on the first following frame.
    public class AsyncOperation : YieldInstruction
    {
        private static readonly List<AsyncOperation> s_Running = new List<AsyncOperation>();
        private Action<AsyncOperation> m_Completed;
        private readonly int m_CreatedFrame;

        public AsyncOperation()
        {
            m_CreatedFrame = Time.frameCount;
            s_Running.Add(this);
        }

        public bool isDone { get; private set; }

        public float progress { get; protected set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        protected virtual void OnFrame()
        {
            Complete();
        }

        protected void Complete()
        {
            if (isDone) return;
            progress = 1f;
            isDone = true;
            s_Running.Remove(this);
            var callback = m_Completed;
            m_Completed = null;
            callback?.Invoke(this);
        }

        internal static void RunFrame()
        {
            foreach (var op in s_Running.ToArray())
            {
                if (op.isDone || op.m_CreatedFrame >= Time.frameCount) continue;
                try
                {
                    op.OnFrame();
                }
                catch (Exception e)
                {
                    SceneRuntime.Report(e);
                    op.Complete();
                }
            }
        }

        internal static void Clear()
        {
            s_Running.Clear();
        }
    }
}
