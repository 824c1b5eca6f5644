/*
 * Runs the in-level heads-up display: moves, a score bar with star markers, objective counters,
 * combo effects, the tutorial hand over the HUD button and the player's avatar animation. OnUIInit
 * subscribes handlers for game events on this GameObject, and OnDestroy removes them all. Opening
 * and resuming both rebuild the view from the current level in ModelInstance. Counters and stars
 * are reset, star markers are placed along the bar and objective icons are built; one frame later
 * the level target view opens with their transforms. During play, the objective-and-score event
 * refreshes score, stars and remaining counts through conditionTxList, whose order is fixed when
 * the icons are built.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;

public class GameHudView_UGUI : MonoBehaviour 
{
    /// <summary>
    /// The bar spans SLIDER_WIDTH local units starting at X_MIN, so star markers land between -145
    /// and 145.
    /// </summary>
    private const int SLIDER_WIDTH = 290;
    private const int X_MIN = -145;

    public Text scoreTx;
    public Text stepTx;
    public Image slider;
    public GameObject[] stars;
    public Transform avatarAnimaTr;
    public Canvas canvasAvatar;
    public LevelConditionArrange levelCondition;

    public GameObject stepOj;
    public GameObject comboText;
    public GameObject comboCount;

    public GameObject comboStarPos;
    public GameObject comboCountPos;
    public GameObject randingBoardText;

    public GameObject correctAmountTips;
    public Text correctAmountTipsText;

    public GameObject hudButton;

    public GameObject topUI;

    GameObject _tutorialHandAnimationPrefab = null;
    private bool isTutorial = false;

    public List<UnityEngine.UI.Text> GetConditionTxList()
    {
        return conditionTxList;
    }

    public GameObject spineFlyBird;
    public Transform flyBirdFinishPoint;
    public Transform movesView;
    public Transform scoreView;

    public Text scoreBuff;

    private Camera _cameraUI;
    private Camera _cameraGame;

    private SkeletonGraphic skeletonGraphic;
    private GameObject avatarAnim;
    /// <summary>
    /// Filled in MakeTagetIcoText with one Text per objective, in build order. RefshPassLevelTaget
    /// indexes it by the same position.
    /// </summary>
    private List<UnityEngine.UI.Text> conditionTxList = new List<UnityEngine.UI.Text>();

    public void OnUIInit(BaseEventArg arg)
    {
        gameObject.AddEvent<GamingEventArgs.UpdateAvatarAnimationEventArg>(RefshAnimation);
        gameObject.AddEvent<GamingEventArgs.UpdateObjectiveAndScoreEventArg>(RefshPassLevelTaget);
        gameObject.AddEvent<GamingEventArgs.UpdateMovesEventArg>(UpdateMoves);
        gameObject.AddEvent<GamingEventArgs.PlayCombosAnim>(PlayComboAnim);
        gameObject.AddEvent<TutorialEventArgs.ShowHudHighlightArg>(ShowHudHighlightTutorial);
        gameObject.AddEvent<TutorialEventArgs.DoTutorialStepArg>(CheckCloseTutorialHand);
        gameObject.AddEvent<UIEventArgs.SetScoreBuffArg>(OnSetScoreBuffArg);
        gameObject.AddEvent<GamingEventArgs.RandBoardIndexArg>(RandBoardIndex);
        gameObject.AddEvent<GamingEventArgs.ComboCorrectAmountTipsArg>(CorrectAmountTips);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        // Layout is adjusted before the view is filled. Resume skips this step and only refreshes
        // content.
        ForIPhoneX();
        RefreshView();
    }


    public void OnUIHide(BaseEventArg arg)
    {
    }

    public void OnUIResume(BaseEventArg arg)
    {
        RefreshView();
    }

    public void OnUIClose(BaseEventArg arg)
    {
        CleanAvatarAnimation();
    }

    private void ForIPhoneX()
    {
        // Height over width. A 1080x1920 screen gives 1.78, so neither branch applies. 1125x2436
        // gives 2.17, which truncates to 2 and moves the top bar and combo count. 1536x2048 gives
        // 1.33 and moves the moves panel.
        var ratio = (UnityEngine.Screen.height * 1.0f) / (UnityEngine.Screen.width * 1.0f);
        if ((int)ratio >= 2)
        {
            topUI.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 1100f, 0f);
            comboCountPos.GetComponent<RectTransform>().anchoredPosition = new Vector3(-30f, 130f, 0f);
        }

        if (ratio <= 1.4f)
        {
            stepOj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-657f, 267f, 0f);
        }
    }
    void ShowHudHighlightTutorial(object sender, BaseEventArg arg)
    {
        isTutorial = true;
        GameObject hand = ResourcesEx.LoadResourcesOrLocal<GameObject>("Kikirara/Prefabs/TutorialHand");

        // A new hand is made on every highlight and parented to topUI. It sits right of and below
        // the anchor, turned 180 degrees around Y so it faces the other way.
        _tutorialHandAnimationPrefab = UnityEngine.Object.Instantiate<GameObject>(hand);
        _tutorialHandAnimationPrefab.ChangeParentLocalPosition(topUI);

        RectTransform rectTransform = _tutorialHandAnimationPrefab.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(180, -130f);
        rectTransform.localRotation = Quaternion.Euler(0, 180, 0);

        Canvas canvas;
        // The Canvas and raycaster are added only on the first highlight; later highlights
        // reuse the Canvas and only raise its sorting.
        if (hudButton.GetComponent<Canvas>() == null)
        {
            canvas = hudButton.AddComponent<Canvas>();
            hudButton.AddComponent<GraphicRaycaster>();
        }
        else
        {
            canvas = hudButton.GetComponent<Canvas>();
        }
        if (hudButton.GetComponent<Button>() == null)
        {
            // The button removes itself after one click, so the tutorial advances only once per
            // highlight, while the Canvas stays; the next highlight adds it again.
            hudButton.AddComponent<Button>().onClick.AddListener(delegate () {
                GameMediator_UGUI.Instance.advanceTutorial.Dispatch();
                hudButton.GetComponent<Button>().onClick.RemoveAllListeners();
                Destroy(hudButton.GetComponent<Button>());
            });
        }

        // Overriding sorting lifts the button above the rest of the HUD, so it can be seen and
        // clicked during the highlight.
        canvas.overrideSorting = true;
        canvas.sortingOrder = 2;
        canvas.sortingLayerID = 2;
    }

    void CheckCloseTutorialHand(object sender, BaseEventArg arg)
    {
        // Sorting is only switched off and the Canvas is kept, so the next highlight reuses it.
        if (hudButton.GetComponent<Canvas>() != null)
        {
            hudButton.GetComponent<Canvas>().overrideSorting = false;
        }
        if (null != _tutorialHandAnimationPrefab)
        {
            Destroy(_tutorialHandAnimationPrefab.gameObject);
            _tutorialHandAnimationPrefab = null;
        }
    }


    Vector3 _vec3FlyBirSourcePosition = Vector3.zero;
    public void PlayFlyBirdAnimation(float duration)
    {
        spineFlyBird.gameObject.SetActive(true);
        // The start position is kept in a field so the completion callback can put the bird back
        // for the next flight.
        _vec3FlyBirSourcePosition = spineFlyBird.transform.localPosition;
        var to = spineFlyBird.MoveTo(flyBirdFinishPoint.position, duration);
        to.onCompleteFunc += delegate (ActionS action)
        {
            spineFlyBird.gameObject.SetActive(false);
            spineFlyBird.transform.localPosition = _vec3FlyBirSourcePosition;
        };
    }

    public Vector3 GetFlyBirdWorldPosition()
    {
        if (null == _cameraUI) _cameraUI = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        if (null == _cameraGame) _cameraGame = Camera.main;
        // The bird is placed under the UI camera. Its screen point keeps z as the depth from the
        // UI camera, and that point becomes a world point for the game camera at the same depth.
        // Both cameras are looked up once and cached.
        Vector3 screenPosition = _cameraUI.WorldToScreenPoint(spineFlyBird.transform.position);
        return _cameraGame.ScreenToWorldPoint(screenPosition);
    }

    void UpdateMoves(object sender, BaseEventArg arg)
    {
        var args = (GamingEventArgs.UpdateMovesEventArg)arg;
        stepTx.text = args.leftMoves.ToString();
    }

    void PlayComboAnim(object sender, BaseEventArg arg)
    {
        var args = (GamingEventArgs.PlayCombosAnim)arg;
        // Combo counts of zero or less are ignored.
        if (args.comboNum <= 0)
        {
            return;
        }
        if (!args.isLastCombo)
        {
            // Turning the counter off and on again lets its enable-time behaviour run again for
            // each combo step.
            comboCount.SetActive(false);
            comboCount.SetActive(true);
            comboCount.transform.Find("Count").GetComponent<Text>().text = args.comboNum.ToString();

            // A pooled effect is spawned under comboStarPos at a random height with a small random
            // tilt. It plays once and goes back to the pool after 4 seconds.
            var com = GameObjectAndAssetBundleManager.Instance.Spawn("stage_combo", "stage_combo");
            com.transform.SetParent(comboStarPos.transform);
            com.transform.localPosition = new Vector3(0, UnityEngine.Random.Range(-50, 50), 0);
            com.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, -20));
            com.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            com.gameObject.SetActive(true);
            SkeletonGraphic skeletonGraphic = com.GetComponent<SkeletonGraphic>();
            GlobalGameFunction.PlaySpineAnimationSafe(skeletonGraphic, "combo1", false);
            GameObjectAndAssetBundleManager.Instance.Despawn(com.transform, 4f);
        }
        else if (args.comboNum >= 3)
        {
            // Only the last combo of a chain shows a rating, and only from 3 upward: 3 to 5 gives
            // Cool, 6 to 8 Good and 9 or more Amazing. A final count of 7 shows Good; a final 1 or
            // 2 shows nothing.
            Text numText = comboText.GetComponentInChildren<Text>();
            if (args.comboNum <= 5)
            {
                numText.text = "Cool combo!";
            }
            else if (args.comboNum <= 8)
            {
                numText.text = "Good combo!";
            }
            else
            {
                numText.text = "Amazing combo!";
            }
            comboText.GetComponent<Animation>().Play("Combo_Text");
        }
    }

    void RandBoardIndex(object sender, BaseEventArg arg)
    {
        var args = arg as GamingEventArgs.RandBoardIndexArg;
        randingBoardText.SetActive(args.isRanding);
    }

    void CorrectAmountTips(object sender, BaseEventArg arg)
    {
        var args = arg as GamingEventArgs.ComboCorrectAmountTipsArg;
        // Stays visible until the next open or resume, where InitDate hides it.
        correctAmountTips.SetActive(true);
        correctAmountTipsText.text = args.hintMessage;
    }

    void OnSetScoreBuffArg(object sender, BaseEventArg arg)
    {
        scoreBuff.gameObject.SetActive(true);
        UIEventArgs.SetScoreBuffArg args = arg as UIEventArgs.SetScoreBuffArg;
        // A scoreUp of 20 shows "+20%".
        scoreBuff.text = "+" + args.scoreUp + "%";
    }

    void RefreshView()
    {
        InitDate();
        InitAvatarAnimation();
    }
    private void InitDate()
    {
        // Starts from the level's maxMoves. Later UpdateMoves events replace it with the moves
        // left.
        stepTx.text = ModelInstance.Instance.levelListService.level.maxMoves.ToString();

        scoreTx.text = "0";
        slider.fillAmount = 0;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].transform.Find("notActive").gameObject.SetActive(true);
            stars[i].transform.Find("active").gameObject.SetActive(false);
        }
        setStarsPositionByScore();

        RefshPassLevelCondition();

        spineFlyBird.gameObject.SetActive(false);

        scoreBuff.gameObject.SetActive(false);
        randingBoardText.SetActive(false);
        correctAmountTips.SetActive(false);
    }
    private void RefshPassLevelCondition()
    {
        var conditionList = LevelObjectiveSingleton.Instance.GetLevelInitObjectiveProgress();
        // With no objectives, no icons are built and the level target view is not opened.
        if (conditionList == null || conditionList.Count == 0) return;
        Dictionary<int, int> _Dic = new Dictionary<int, int>();
        List<int> _Numb = new List<int>();
        int _Index = 0;
        foreach (var item in conditionList)
        {
            // Keys start at 1 and hold each objective's icon count; targets are kept in the same
            // order. Two objectives with one and two icons give {1:1, 2:2} plus their two targets.
            _Dic.Add(++_Index, item.objectiveIcons.Count);
            _Numb.Add(item.target);
        }
        Dictionary<int, List<Transform>> _DicTr = MakeTagetIcoText(levelCondition, conditionList, _Dic, _Numb);
        StartCoroutine(GameStarShowTaget(_DicTr));
    }

    IEnumerator GameStarShowTaget(Dictionary<int, List<Transform>> dicTr_)
    {
        // Waits until the end of the frame before reading the transforms built by SetShowTagetDate
        // and opening the target view.
        yield return new WaitForEndOfFrame();
        List<Transform> _TargetPosTrList = new List<Transform>();
        foreach (var item in dicTr_)
        {
            // Both branches add every transform of the entry. The target view therefore gets all
            // icon transforms in one flat list, in dictionary order.
            if (item.Value.Count > 1)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    _TargetPosTrList.Add(item.Value[i]);
                }
            }
            else
            {
                _TargetPosTrList.Add(item.Value[0]);
            }
        }
        var viewArg = new UIViewArgs.OpenShowLevelTargetViewArg();
        viewArg.tagetPostList = _TargetPosTrList;
        // The tracking list is reset to the single value 1 on every refresh.
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Clear();
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(1);

        // The target view is not opened while EditorLoader is active.
        if(!EditorLoader.isActive)
            UIManager.OpenUI<ShowLevelTarget_UGUI>(viewArg);
    }

    private Dictionary<int, List<Transform>> MakeTagetIcoText(LevelConditionArrange levelCondition_, IList<ObjectiveProgress> Conditions_, Dictionary<int, int> _Dic, List<int> _Numbs)
    {
        Dictionary<int, List<Transform>> _DicTr = levelCondition_.SetShowTagetDate(_Dic, _Numbs);
        int _Index = 0;
        conditionTxList.Clear();
        // _Index walks Conditions_ in step with the _DicTr enumeration, so the dictionary must
        // enumerate in the same order as the objective list. The first transform of each entry
        // supplies that objective's counter Text.
        foreach (var item in _DicTr)
        {
            Text _TxT = levelCondition_.GetText(item.Value[0]);
            conditionTxList.Add(_TxT);
            Image _Imt2 = _TxT.transform.Find("Clear").GetComponent<Image>();
            _Imt2.gameObject.SetActive(false);

            for (int i = 0; i < item.Value.Count; i++)
            {
                Image _Img1 = levelCondition_.GetIcoImage(item.Value[i]);
                // Each icon of an objective gets its sprite by name from the ObjectiveIcon folder,
                // matched by position i.
                _Img1.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ObjectiveIcon/"+Conditions_[_Index].objectiveIcons[i]);
            }

            _Index++;
        }
        return _DicTr;
    }

    private void RefshAnimation(object sender, BaseEventArg arg)
    {
        var animationArg = (GamingEventArgs.UpdateAvatarAnimationEventArg)arg;
        if (null != skeletonGraphic)
        {
            GlobalGameFunction.PlaySpineAnimationSafe(skeletonGraphic, animationArg.animationName, animationArg.isLoop);
        }
    }

    
    private void RefshPassLevelTaget(object sender, BaseEventArg arg)
    {
        var updateArg = (GamingEventArgs.UpdateObjectiveAndScoreEventArg)arg;
        scoreTx.text = updateArg.score.ToString();

        int max = ModelInstance.Instance.levelListService.level.starThresholds.Count - 1;
        if (max > 0)
        {
            // Runs only with at least two thresholds. The fill is score over the last threshold:
            // with thresholds 1000, 2500 and 5000, a score of 2500 fills half the bar and lights
            // the first two stars. Image.fillAmount is clamped to 0..1, so higher scores show a
            // full bar. stars needs at least as many entries as there are thresholds.
            slider.fillAmount = ((float)updateArg.score) / ModelInstance.Instance.levelListService.level.starThresholds[max];
            for (int i = 0; i < ModelInstance.Instance.levelListService.level.starThresholds.Count; i++)
            {
                stars[i].transform.Find("notActive").gameObject.SetActive(updateArg.score < ModelInstance.Instance.levelListService.level.starThresholds[i]);
                stars[i].transform.Find("active").gameObject.SetActive(updateArg.score >= ModelInstance.Instance.levelListService.level.starThresholds[i]);
            }
        }
        for (int i = 0; i < updateArg.conditionTotalList.Count; i++) {
            int remaining = updateArg.conditionTotalList[i];
            conditionTxList[i].text = remaining.ToString();
            // Once an objective reaches zero its Clear mark is shown. Nothing here hides it again;
            // only the rebuild in MakeTagetIcoText does.
            if (remaining <= 0) {
                Image _Imt2 = conditionTxList[i].transform.Find("Clear").GetComponent<Image>();
                _Imt2.gameObject.SetActive(true);
            }
        }
    }

    private void InitAvatarAnimation()
    {
        int avatarUUID = ModelInstance.Instance.user.GetCurrentAvatar();
        IAvatar avatar = AvatarConfig.Instance.GetAvatar(avatarUUID);
        // The prefab path comes from the animtorName of the current avatar in AvatarConfig.
        GameObject animPrefab = ResourcesEx.LoadResourcesOrLocal<GameObject>("Kikirara/Avatar/AvatarPrefable/" + avatar.animtorName);
        // A new avatar instance is made on every open and resume, in place of the one made before.
        if (null != avatarAnim) Destroy(avatarAnim);
        GameObject newAnim = avatarAnim = Object.Instantiate<GameObject>(animPrefab);
        RectTransform newAnimTrans = newAnim.GetComponent<RectTransform>();
        newAnimTrans.SetParent(avatarAnimaTr);
        newAnimTrans.localPosition = Vector3.zero;
        newAnimTrans.localScale = Vector3.one;
        newAnim.SetActive(true);

        // The instance takes the layer of avatarAnimaTr, and its SkeletonGraphic is kept for
        // RefshAnimation.
        newAnim.layer = avatarAnimaTr.gameObject.layer;
        skeletonGraphic = newAnim.GetComponent<SkeletonGraphic>();
    }

    void CleanAvatarAnimation()
    {
        if (null != skeletonGraphic)
        {
            // Destroys only the SkeletonGraphic component. The avatar GameObject stays until
            // InitAvatarAnimation replaces it on the next open.
            Destroy(skeletonGraphic);
            skeletonGraphic = null;
        }
        if (null != canvasAvatar)
        {
            // canvasAvatar is nulled after its GameObject is destroyed, so later closes skip it.
            Destroy(canvasAvatar.gameObject);
            canvasAvatar = null;
        }
    }

    private void setStarsPositionByScore()
    {
        int max = ModelInstance.Instance.levelListService.level.starThresholds.Count - 1;
        // With fewer than two thresholds, the markers keep their scene positions.
        if (max > 0)
        {
            for (int i = 0; i < ModelInstance.Instance.levelListService.level.starThresholds.Count; i++)
            {
                setStarPosition(stars[i], i);
            }
        }
    }

    private void setStarPosition(GameObject star, int index)
    {
        int max = ModelInstance.Instance.levelListService.level.starThresholds.Count - 1;
        // The last star is never moved.
        if (max != index)
        {
            float maxValue = ModelInstance.Instance.levelListService.level.starThresholds[max];
            float currentValue = ModelInstance.Instance.levelListService.level.starThresholds[index];
            float result = currentValue / maxValue;
            // With thresholds 1000, 2500 and 5000, star 0 gets 1000/5000 = 0.2, so x = -145 + 58 =
            // -87. Star 1 gets 0.5, so x = 0. Only x changes.
            float x = X_MIN + result * SLIDER_WIDTH;
            Vector3 oldPos = star.GetComponent<RectTransform>().localPosition;
            Vector3 newPos = new Vector3(x, oldPos.y, oldPos.z);
            star.GetComponent<RectTransform>().localPosition = newPos;
        }
    }

    private void OnDestroy()
    {
        // Removes the handlers added in OnUIInit.
        gameObject.RemoveAllEvent();
    }
}
