using Alsanor.Hex4;
using UnityEngine;

/// <summary>
/// The companion's skill button in a level: its icon and the ready marker; the level's pause and prop
/// buttons; and the buttons that confirm an armed skill or prop on a cell the game picks, or cancel it.
/// </summary>
public class GameSkillView_UGUI : MonoBehaviour
{
    public GameObject skillObj;
    public GameObject skillReady;
    public bool _isEnergStorageComplete;

    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {
        gameObject.AddEvent<UIViewArgs.ClosePauseViewWithQuitLevel>((sender, e) => this.InvokeEvent(new GamingEventArgs.QuitLevelArg()));
        gameObject.AddEvent<GamingEventArgs.EnergyStorageArg>((sender, e) => SetSkillReady(true));
        SetSkillReady(false);
    }

    /// <summary>
    /// The companion's skill is armed: a cell, or the confirm button, fires it.
    /// </summary>
    public void OnClickSkill()
    {
        this.InvokeEvent(new GamingEventArgs.ReleaseSkillArg());
    }

    /// <summary>
    /// The armed skill fires on a cell the game picks, and is no longer ready.
    /// </summary>
    public void OnClickSkillConfirm()
    {
        this.InvokeEvent(new GamingEventArgs.ComfirmAutoReleaseSkillArg());
        SetSkillReady(false);
    }

    public void OnClickSkillCancel()
    {
        this.InvokeEvent(new GamingEventArgs.CancelReleaseSkillArg());
    }

    /// <summary>
    /// The armed prop goes on a cell the game picks.
    /// </summary>
    public void OnClickPropConfirm()
    {
        this.InvokeEvent(new GamingEventArgs.InnterLevelComfirmAutoUsePropArg());
    }

    public void OnClickPropCancel()
    {
        this.InvokeEvent(new GamingEventArgs.InnerLevelCancelUsePropArg());
    }

    void SetSkillReady(bool ready)
    {
        _isEnergStorageComplete = ready;
        skillReady.SetActive(ready);
    }

    /// <summary>
    /// The level pauses under the pause view.
    /// </summary>
    public void OnClickPause()
    {
        this.InvokeEvent(new GamingEventArgs.GamePauseArg());
        calmefen.UIManager.OpenUI<GamePauseView_UGUI>();
    }

    /// <summary>
    /// A prop held is used; one not held is offered for sale.
    /// </summary>
    public void OnClickProp(int propId)
    {
        if (ModelInstance.Instance.user.GetItemNum(propId) > 0) this.InvokeEvent(new GamingEventArgs.InnerLevelUsePropArg { propId = propId });
        else calmefen.UIManager.OpenUI<GamePropBuyView_UGUI>(new GameDataEventArgs.LevelBuyPropArg { propConfId = propId });
    }

    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }
}

/// <summary>
/// The tutorial over the level's views: the step it shows.
/// </summary>
public class TutorialGameView_UGUI : MonoBehaviour
{
    public void ShowTutorial(GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step)
    {
    }

    public void ClearTutorialSteps()
    {
    }
}

/// <summary>
/// Shown when a treasure level is cleared.
/// </summary>
public class TreasureBoxLevelCompleted_UGUI : MonoBehaviour
{
}
