using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Services.Identity;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The game clock: seconds since the start time, advanced by the frame tick.
    /// </summary>
    public interface ITimeTicker
    {
        long startTime { get; set; }
        float delta { get; }
        double time { get; }
        void Update(float delta);
    }

    public class TimeTicker : ITimeTicker
    {
        public long startTime { get; set; }
        public float delta { get; private set; }
        public double time { get; private set; }

        public void Update(float delta)
        {
            this.delta = delta;
            time += delta;
        }
    }

    /// <summary>
    /// The screens the player passed through, from the "ui" resource.
    /// </summary>
    public interface IUIFlow
    {
        IList<string> screenStackHistory { get; }
        void Update(JSONNode data);
    }

    public class UIFlow : IUIFlow
    {
        public IList<string> screenStackHistory { get; private set; } = new List<string>();

        public void Update(JSONNode data)
        {
            screenStackHistory.Clear();
            foreach (var screen in data.GetCollection("screenStackHistory", new JSONArray())) {
                screenStackHistory.Add(screen.Value);
            }
        }
    }

    public class IdentityConflictState
    {
        public IdentityConflict identityConflict { get; set; }
    }

    /// <summary>
    /// State of the screens shared between commands and views.
    /// </summary>
    public partial interface IUIState
    {
        IdentityConflictState identityConflictState { get; }
    }

    public partial class UIState : IUIState
    {
        public IdentityConflictState identityConflictState { get; } = new IdentityConflictState();
    }

    /// <summary>
    /// The player's energy; the count itself is kept on the user.
    /// </summary>
    public interface IEnergy
    {
    }

    public class Energy : IEnergy
    {
    }

    /// <summary>
    /// A value a command hands back to the one that dispatched it.
    /// </summary>
    public class ReturnValue<T>
    {
        public T value { get; set; }
    }
}
