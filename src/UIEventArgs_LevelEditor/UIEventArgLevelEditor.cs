/*
 * Event arguments for the level editor. The list actions each carry the index of the affected list
 * entry, which defaults to 0, while the HUD, calculation, init and refresh events are field-less
 * signals that a listener reacts to only by type.
 */
using calmefen.Base;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;
using Alsanor.Hex4;
using calmefen;
using Level;

namespace UIEventArgs_LevelEditor
{
    public class LevelListSelectEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class LevelListDeleteEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class LevelListNewEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class LevelListCloneEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class LevelListDownEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class LevelListUpEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class LevelListGotoEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class LevelListCustomTriggerEventArg : calmefen.Base.BaseEventArg
    {
        public int index = 0;
    }
    public class InitLevelListEventArg : BaseEventArg
    {
    }
    public class EditorHUDPlayEventArg : BaseEventArg
    {
    }
    public class EditorHUDDiscardEventArg : BaseEventArg
    {
    }
    public class EditorHUDSaveEventArg : BaseEventArg
    {
    }
    /// <summary>
    /// dir is the signed direction in which the brush cycles.
    /// </summary>
    public class EditorHUDCycleBrushEventArg : BaseEventArg
    {
        public int dir;
    }
    public class CalculateMasteryValuesEventArg : BaseEventArg
    {
    }

    public class CalculateObjectiveValues : BaseEventArg
    { }

    /// <summary>
    /// index picks the brush and defaults to the first one.
    /// </summary>
    public class SelectBrushEventArg : BaseEventArg
    {
        public int index = 0;
    }
    /// <summary>
    /// index picks the level whose settings data is loaded and defaults to 0.
    /// </summary>
    public class InitLevelSettingDataEventArg : BaseEventArg
    {
        public int index = 0;
    }

    public class RefreshLevelListEventArg:BaseEventArg
    {
        
    }
    
}
