using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    // The components a board entity holds, under the ids of CId.
    public class ItemType { public ItemTypeId id; }

    public class BoardPosition { public int index; }

    public class ItemColor { public ColorId id; }

    public class Hitpoints { public int amount; }

    public class ScoringValue { public int amount; }

    /// <summary>
    /// Set when an item is removed: how many times it counts when it is scored.
    /// </summary>
    public class ToBeScored { public int amount; }

    public class Delay { public float delay; }

    public class FactoryType
    {
        public const string SPIDER = "spider";
        public const string CREAM = "cream";
        public string type;
    }

    /// <summary>
    /// A component that only marks the entity (Normal_Gem, Activatable, SwapBlocking...).
    /// </summary>
    public class Flag { }

    public class Activated : Flag { }

    public class PlaySound : Flag { }

    public class ItemEvents
    {
        public class Event
        {
            public ItemEventId id;
            public float delay;
        }

        public List<Event> events = new List<Event>();
    }

    public class ViewComponent
    {
        public string prefabId;
        public ComponentEffectView view;
    }

    /// <summary>
    /// The view of one board entity: it plays the entity's events and goes when the entity is reset.
    /// </summary>
    public class ComponentEffectView : MonoBehaviour
    {
        /// <summary>
        /// The view draws nothing, so an event has nothing to play.
        /// </summary>
        public void OnEvent(ItemEvents.Event e)
        {
        }

        public Vector3 GetWorldPosition()
        {
            return transform.position;
        }

        public void Remove(float delay)
        {
            Destroy(gameObject, delay);
        }
    }

    // The bomb prefabs the last hurrah flies onto the board; each is an item view.
    public class RoundBombPrefab : ComponentEffectView { }

    public class DoubleBombPrefab : ComponentEffectView { }

    public class StarBombPrefab : ComponentEffectView { }
}
