using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Raises the frame tick for code that is not a MonoBehaviour.
    /// </summary>
    public interface ITickService
    {
        event Action<float> onFrameUpdate;
    }

    public class TickService : MonoBehaviour, ITickService
    {
        public event Action<float> onFrameUpdate;

        void Update()
        {
            onFrameUpdate?.Invoke(Time.deltaTime);
        }
    }
}
