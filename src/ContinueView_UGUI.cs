/*
 * Runs the continue prompt shown after a lost level. It lists the level's remaining objectives,
 * shows how many steps one purchase adds and its diamond cost, and lets the player buy them or
 * give up. Opening or resuming rebuilds everything through RefreshView. A continue click checks
 * currency on the main thread and plays the avatar's one-shot continue animation. When that
 * animation completes, a step-purchase event and a resume event are raised, built from the two
 * price labels, so they carry exactly what RefreshView wrote there. Giving up plays the close
 * animation, and SmallViewClose swaps this view for the defeat view.
 */
using calmefen;
using Alsanor.Hex4;
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;
using Spine.Unity;
using UnityEngine.Events;

public class ContinueView_UGUI : MonoBehaviour {
    public UnityEngine.UI.Button continueButton;
    public GameObject conditionModel;
    public GameObject defeatOffsetNode;
    public UnityEngine.UI.Text textPerBuyStepCount;
    public UnityEngine.UI.Text textPerBuyStepDiamondCost;
    public SkeletonGraphic spineAvatar;
    /// <summary>
    /// True while the continue animation plays. OnClickContinue ignores clicks while it is set, and
    /// the completion callback clears it.
    /// </summary>
    bool isContinueAnimation;
    /// <summary>
    /// Horizontal distance in local units between neighbouring objective items laid out by
    /// RefreshView.
    /// </summary>
    private float GroupMargin = 200f;

    public void OnUIOpen(BaseEventArg arg) {
		RefreshView();
	}

    public void OnUIResume(BaseEventArg arg)
    {
        RefreshView();
    }

    /// <summary>
    /// A popup request over this view is handled the same way as a continue click.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickContinue();
    }

    public void OnClickContinue() {
        if (!isContinueAnimation) {
            // The button is disabled before the queued check so repeated taps cannot queue more
            // purchases. It is re-enabled on the not-enough branch, or when the animation
            // completes.
            this.continueButton.interactable = false;
            Loom.QueueOnMainThreadForDefaultButton(() => {
                int buyCost = ModelInstance.Instance.user.GetCurrentBuyStepDiamondCost();
                // With too few diamonds the button is re-enabled and the not-enough view for ruby
                // opens instead. No animation or purchase event follows.
                if (ModelInstance.Instance.user.currency >= buyCost) {
                    ModelInstance.Instance.audioService.Play(AudioId.BuyStep);
                    // The handler is attached just before the animation and detaches itself in
                    // OnContinueAnimationEndCallBack, so it fires once per purchase.
                    this.spineAvatar.AnimationState.Complete += OnContinueAnimationEndCallBack;
                    GlobalGameFunction.PlaySpineAnimationSafe(this.spineAvatar, "continue_up", false);
                    isContinueAnimation = true;             
                } else {
                    continueButton.interactable = true;
                    UIManager.OpenUI<NotEnoughView_UGUI>(new UIViewArgs.OpenNotEnoughViewArg { notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby });
                }
            });
        }
    }

    public void OnClickGiveUp()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);
        GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        // The spine avatar is destroyed in a later queued main-thread action, after the close
        // animation has been started.
        Loom.QueueOnMainThread(() => {
            Destroy(spineAvatar);
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<ContinueView_UGUI>();
        UIManager.OpenUI<DefeatView_UGUI>();
    }

    private void OnContinueAnimationEndCallBack(Spine.TrackEntry entry) {
        this.continueButton.interactable = true;
        isContinueAnimation = false;
        this.spineAvatar.AnimationState.Complete -= OnContinueAnimationEndCallBack;
        int price = 0;
        // The cost is read back from the label. When the label holds the localized free text of a
        // first purchase, TryParse fails and sets price to 0; a label of "120" gives 120.
        int.TryParse(this.textPerBuyStepDiamondCost.text, out price);
        GamingEventArgs.GamePauseResumeGoOnArg arg = new GamingEventArgs.GamePauseResumeGoOnArg();
        GameDataEventArgs.BuyGameStepArg resumeArg = new GameDataEventArgs.BuyGameStepArg {
            buyStepCount = this.textPerBuyStepCount.text.ToInt(0),
            buyStepDiamondCost = price
        };

        gameObject.InvokeEvent(resumeArg);
        gameObject.InvokeEvent(arg);

        GameSkillView_UGUI gameSkillView = calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>();
        // The skill-ready marker hidden by RefreshView is restored to match whether the skill
        // view's energy storage is complete.
        gameSkillView.skillReady.gameObject.SetActive(gameSkillView._isEnergStorageComplete);
    }

    public void OnGiveUpAnimationEndCallBack(Spine.TrackEntry entry) {
        // The handler detaches itself first so a later completion on the same skeleton does not
        // close the view again.
        this.spineAvatar.AnimationState.Complete -= OnGiveUpAnimationEndCallBack;
        GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);     
        Loom.QueueOnMainThread(() => {
            Destroy(spineAvatar);
        });
    }

    /// <summary>
    /// Rebuilds the view from current model state. It hides the skill-ready marker while the prompt
    /// is up, re-enables the button, lays out one item per objective, writes the step count and
    /// price labels, and starts the idle avatar loop.
    /// </summary>
    private void RefreshView() {
        GameSkillView_UGUI gameSkillView = calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>();
        gameSkillView.skillReady.gameObject.SetActive(false);
        this.continueButton.interactable = true;
        var user = ModelInstance.Instance.user;
        var conditions = LevelObjectiveSingleton.Instance.GetLevelCurrentObjectiveProgress();

        //减半设置宽度
        // The model is only a template and stays hidden; clones are set active after they are
        // placed.
        conditionModel.SetActive(false);
        // Items built by an earlier refresh are removed, so a resumed view shows each objective once.
        foreach (Transform child in conditionModel.transform.parent)
        {
            if (child.gameObject != conditionModel && child.GetComponent<ContinueConditionItem>() != null) Destroy(child.gameObject);
        }
        // Items are centred on the template's position. With 3 objectives half is 1, so i = 0, 1,
        // 2 get posX -1, 0, 1 and x = -200, 0, 200. With 4, half is 2: i = 0, 1 become posX -1, 0
        // with offset -100 (x = -300, -100), and i = 2, 3 keep posX 0, 1 with offset +100 (x =
        // 100, 300).
        int halfConditions = conditions.Count / 2;
        for (int i = 0; i < conditions.Count; i++) {
            ObjectiveProgress objecteiveProgress = conditions[i];
            // An objective without icons gets no item but still uses its slot index, so the other
            // items keep their positions and a gap is left.
            if (objecteiveProgress.objectiveIcons.Count == 0) {
                Log.Error("ContinueView_UGUI error: objectiveIcons is missing !");
                continue;
            }
            GameObject model = Instantiate(conditionModel);
            ContinueConditionItem item = model.GetComponent<ContinueConditionItem>();
            UnityHelper.ChangeParentLocalPosition(model, conditionModel.transform.parent.gameObject);
            model.SetActive(true);

            int posX = i - halfConditions;
            float offset = 0;
            if (conditions.Count % 2 == 0) {
                /*
                    偶数个，根据所在分配向右或者向左的偏移量
                    前面部分向左（GroupMargin取负数） 后面部分向右（GroupMargin取正数）
                    最终计算的偏移的值是GroupMargin的一半
                */
                offset = (i < halfConditions) ? (-GroupMargin) : ( GroupMargin);
                offset /= 2;
                if (i < halfConditions) {
                    posX += 1;
                }
            }
            model.transform.localPosition = new Vector3(posX * GroupMargin + offset, 0) + conditionModel.transform.localPosition;

            item.UpdateCondition(objecteiveProgress);
        }

        textPerBuyStepCount.text = "+" + user.GetCurrentBuyStepCount();
        // On the first purchase in a level the price label shows localized free text instead of a
        // number, which the completion callback reads as a cost of 0.
        if (user.isFirstBuyStepInLevel) {
            textPerBuyStepDiamondCost.text = Localization.GetText("buy_step_cost_free",string.Empty);
        } else {
            int buyCost = user.GetCurrentBuyStepDiamondCost();
            textPerBuyStepDiamondCost.text = buyCost.ToString();
        }
        // The looping idle animation that OnClickContinue replaces with the one-shot continue_up.
        GlobalGameFunction.PlaySpineAnimationSafe(this.spineAvatar, "continue_loop", true);     
    }
}
