using calmefen;
using UnityEngine.EventSystems;

/// <summary>
/// Blocks the UI's input for a while by switching the event system off.
/// </summary>
public class BlockInput
{
    public static readonly BlockInput Instance = new BlockInput();

    public void LockUI(float seconds)
    {
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem != null) {
            eventSystem.enabled = false;
            InvokeS.Run(() => eventSystem.enabled = true, seconds, eventSystem);
        }
    }
}
