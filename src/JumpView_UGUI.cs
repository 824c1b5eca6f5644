using UnityEngine;
using calmefen;
using calmefen.Base;

/// <summary>
/// The transition between maps: after its animation it opens the event map it was given, or goes
/// back from the event map to the main map, then closes and raises CloseJumpViewArg.
/// </summary>
public class JumpView_UGUI : MonoBehaviour
{
    const float JUMP_TIME = 1f;

    public void OnUIOpen(BaseEventArg arg)
    {
        var jumpArg = arg as UIViewArgs.OpenJumpViewArg;
        InvokeS.Run(() => {
            if (jumpArg != null && jumpArg.isEventMapJumpToMain) {
                UIManager.CloseUI<EventMapScreenView_UGUI>();
                UIManager.OpenUI<MapScreenView_UGUI>();
            } else if (jumpArg != null) {
                UIManager.OpenUI<EventMapScreenView_UGUI>(new UIViewArgs.OpenEventMapArg { eventMapId = jumpArg.eventMapId });
            }
            UIManager.CloseUI<JumpView_UGUI>();
        }, JUMP_TIME, this);
    }

    public void OnUIClose(BaseEventArg arg)
    {
        this.InvokeEvent(new UIViewArgs.CloseJumpViewArg());
    }
}
