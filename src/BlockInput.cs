using calmefen;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Blocks the UI's input for a while by switching the event system off.
/// </summary>
public class BlockInput
{
    public static readonly BlockInput Instance = new BlockInput();

    private float unlockTime;

    public bool isLocked { get { return Time.time < unlockTime; } }

    /// <summary>
    /// Input stays blocked for the given seconds, or longer when an earlier lock lasts longer.
    /// </summary>
    public void LockUI(float seconds)
    {
        unlockTime = Mathf.Max(unlockTime, Time.time + seconds);
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem != null) {
            eventSystem.enabled = false;
            InvokeS.Run(() => { if (!isLocked) eventSystem.enabled = true; }, seconds, eventSystem);
        }
    }
}
