using calmefen.Base;

// What the level tells its HUD.
namespace GamingEventArgs
{
    /// <summary>
    /// A combo step (comboNum so far), or the turn's last one.
    /// </summary>
    public class PlayCombosAnim : BaseEventArg { public int comboNum; public bool isLastCombo; }
    /// <summary>
    /// The board is being reshuffled, or is done.
    /// </summary>
    public class RandBoardIndexArg : BaseEventArg { public bool isRanding; }
    public class ComboCorrectAmountTipsArg : BaseEventArg { public string hintMessage; }
    public class UpdateAvatarAnimationEventArg : BaseEventArg { public string animationName; public bool isLoop; }
}
