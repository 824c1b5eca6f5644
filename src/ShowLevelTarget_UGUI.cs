/*
 * Shows a level's clear conditions and any start items chosen before play, then flies each
 * objective icon to its target position and each item icon to the HUD element it boosts, and
 * finally closes itself. Opening or resuming fills the objective icons and starts two coroutines
 * that run side by side. MoveToTaget uses fixed delays to move the objective icons, while
 * PlayAnimation plays the item effect and the item fly-out. Both read the shared
 * selectedStartItemID list, which PlayAnimation sorts in place. Skill charging is signalled by
 * PlayItemFlyAnimation when items were chosen and by MoveToTaget when none were.
 */
using calmefen.Base;
using calmefen;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIControllers;
using System;
using Alsanor.Hex4;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using Spine.Unity;
using Spine;

public class ShowLevelTarget_UGUI : MonoBehaviour
{
    public LevelConditionArrange                    levelCondition;
    public GameObject                               animatorObj;
    public GameObject                               targetObj;

    /// <summary>
    /// World positions the objective icons fly toward, taken from the open argument; the n-th entry
    /// pairs with the n-th objective.
    /// </summary>
    List<Transform>                                 _targetPosTrList;
    /// <summary>
    /// Units per second handed to each MoveDate; at 10, a 0.016 s frame moves an icon 0.16 units.
    /// </summary>
    float                                           moveSpeed = 10f;
    /// <summary>
    /// Icons still in flight; MoveToTaget fills it and removes entries as they arrive.
    /// </summary>
    List<MoveDate>                                  _moveList = new List<MoveDate>();

    public Text                                     target_txt;
    public Text                                     item_txt;
    public GameObject                               itemObj;
    public Transform                                gridTransform;
    /// <summary>
    /// One slot per selected start item, filled in sorted ID order, so it must hold at least as
    /// many entries as items are selected.
    /// </summary>
    public Image[]                                  itemSlots;
    public Transform                                effectContainer;
    public RectTransform                            itemFlyAnimationContainer;
    public RectTransform                            itemShowAnimationContainer;

    /// <summary>
    /// Hides the objective animation until MoveToTaget reveals it, and sets the two localized
    /// headings.
    /// </summary>
    public void OnUIInit(BaseEventArg arg)
    {
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(2);
        animatorObj.SetActive(false);
        target_txt.text = Localization.GetText("clear_condition", string.Empty);
        item_txt.text = Localization.GetText("ready_item_in", string.Empty);
    }
    public void OnUIOpen(BaseEventArg arg)
    {
        InitDate(arg);
    }
    public void OnUIHide(BaseEventArg arg) 
    {
        animatorObj.SetActive(false);
    }
    /// <summary>
    /// Resume repeats the full open sequence, so objective icons are refilled and both coroutines
    /// start again.
    /// </summary>
    public void OnUIResume(BaseEventArg arg) 
    {
        InitDate(arg);
    }

    public void OnUIClose(BaseEventArg arg) { }

    /// <summary>
    /// The cast throws if the argument is of another type. MoveToTaget is started inside
    /// RefshPassLevelCondition, before PlayAnimation, so the two coroutines run at once.
    /// </summary>
    void InitDate(BaseEventArg arg)
    {
        UIViewArgs.OpenShowLevelTargetViewArg args = (UIViewArgs.OpenShowLevelTargetViewArg)arg;
        _targetPosTrList = args.tagetPostList;
        RefshPassLevelCondition();

        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(3);

        StartCoroutine(PlayAnimation());
    }

    /// <summary>
    /// Builds the layout request for levelCondition: keys are 1-based objective positions mapped to
    /// icon counts, and numbs_ holds each objective's target in the same order. Two objectives with
    /// 2 and 1 icons and targets 30 and 5 give {1:2, 2:1} and [30, 5].
    /// </summary>
    void RefshPassLevelCondition()
    {
        var levelInitConditions = LevelObjectiveSingleton.Instance.GetLevelInitObjectiveProgress();
        Dictionary<int, int> dic_ = new Dictionary<int, int>();
        List<int> numbs_ = new List<int>();
        int key_ = 0;
        foreach (var item in levelInitConditions)
        {
            dic_.Add(++key_, item.objectiveIcons.Count);
            numbs_.Add(item.target);
        }
        MakeTagetIcoText(levelInitConditions, dic_, numbs_);
    }

    /// <summary>
    /// Asks levelCondition for icon transforms per objective, then loads each sprite by icon name.
    /// _Index pairs the n-th returned entry with the n-th objective, and i pairs each transform
    /// with that objective's i-th icon name, so a returned list must not be longer than its
    /// objectiveIcons.
    /// </summary>
    void MakeTagetIcoText(IList<ObjectiveProgress> Conditions_, Dictionary<int, int> _Dic, List<int> _Numbs)
    {
        var dicTR = levelCondition.SetShowTagetDate(_Dic, _Numbs);
        int _Index = 0;
        foreach (var item in dicTR)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                levelCondition.GetIcoImage(item.Value[i]).sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ObjectiveIcon/" + Conditions_[_Index].objectiveIcons[i]);
            }
            _Index++;
        }

        // The same transforms are handed to the fly coroutine.
        StartCoroutine(MoveToTaget(dicTR));
    }

    /// <summary>
    /// Waits for the intro, builds one MoveDate per objective icon, steps them every frame until
    /// all arrive, then waits and closes the view.
    /// </summary>
    IEnumerator MoveToTaget(Dictionary<int, List<Transform>> dicTr_)
    {
        yield return new WaitForSeconds(0.2f);
        animatorObj.SetActive(true);

        var selectItemIds = GameMediator_UGUI.Instance.selectedStartItemID;
        // The hold before flying is 4 s when exactly one start item was chosen and 2 s otherwise,
        // including when none were.
        if (selectItemIds.Count == 1)
        {
            yield return new WaitForSeconds(4f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        // Hides the item presentation that PlayAnimation shows, whether or not its item coroutines
        // have finished.
        itemShowAnimationContainer.gameObject.SetActive(false);

        yield return null;

        Vector3 targePos = Vector3.zero;
        int _Index = 0;
        foreach (var item in dicTr_)
        {
            if (item.Value.Count > 0)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    // Each icon of the n-th objective targets the n-th position in
                    // _targetPosTrList.
                    targePos = item.Value[i].InverseTransformDirection(_targetPosTrList[_Index].position);
                    _moveList.Add(new MoveDate(item.Value[i], targePos, CompleteMoveCall, ref moveSpeed));
                }
            }
            else
            {
                targePos = item.Value[0].InverseTransformDirection(_targetPosTrList[_Index].position);
                _moveList.Add(new MoveDate(item.Value[0], targePos, CompleteMoveCall, ref moveSpeed));
            }
            _Index++;
        }

        // Each frame advances every icon still listed; an icon that reports arrival plays its fly
        // animation and is dropped, and the loop ends once the list is empty.
        while (_moveList.Count > 0)
        {
            for (int i = 0; i < _moveList.Count; i++)
            {
                if (!_moveList[i].Move())
                {
                    _moveList[i].tr.GetComponent<Animation>().Play("pre_level_condition_fly");
                    _moveList.RemoveAt(i);
                    if (_moveList.Count == 0) 
                        break;
                }
            }
            yield return null;
        }

        // After all icons arrive, the view stays 5 s before closing.
        yield return new WaitForSeconds(5f);

        var itemIDs = GameMediator_UGUI.Instance.selectedStartItemID;
        if (itemIDs.Count <= 0) //没有三消道具，通知技能条开始充能
        {
            GameSkillView_UGUI gameSkillView = UIManager.GetUIComponent<GameSkillView_UGUI>();
            if(gameSkillView != null)
            {
                GameObject obj_ = gameSkillView.gameObject;
                this.InvokeEvent(new UIEventArgs.LevelTargetFlyComplteArg()
                 {
                     viewName = "GameSkillView_UGUI",
                     eventName = "gameskill",
                     gameObj = obj_
                });
            }
        }

        UIManager.CloseUI<ShowLevelTarget_UGUI>(null);
    }
    void CompleteMoveCall(Transform tr) 
    {
        tr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the events attached to this object when it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }

    /// <summary>
    /// Moves one transform in a straight line toward a fixed world point at a fixed speed.
    /// </summary>
    private class MoveDate
    {
        public MoveDate(Transform tr_, Vector3 pos_, Action<Transform> call_, ref float speed_)
        {
            tr          = tr_;
            tagetPos    = pos_;
            call        = call_;
            _speed        = speed_;
            // The direction is fixed here from the start position, so Move follows a straight
            // line; moving the transform elsewhere afterward does not redirect it.
            dir = (pos_ - tr.position).normalized;
        }

        /// <summary>
        /// Returns false once within _eqDis; a step never goes past the target, so a long frame
        /// stops on it.
        /// </summary>
        public bool Move()
        {
            if (Vector3.Distance(tr.position, tagetPos) > _eqDis)
            {
                // With speed 10 and a 0.05 s frame the step is 0.5, but a transform only 0.3 away
                // moves 0.3.
                tr.position += dir*Mathf.Min(_speed*Time.deltaTime, Vector3.Distance(tr.position, tagetPos));
                return true;
            }
            return false;
        }

        public Transform tr;
        public Vector3 tagetPos;
        public Action<Transform> call;
        float _speed;
        float _eqDis = 0.1f;
        Vector3 dir = Vector3.zero;
    }

    /// <summary>
    /// Lays out the view according to whether start items were chosen, then, if any were, plays the
    /// item effect and flies the item icons one by one.
    /// </summary>
    public IEnumerator PlayAnimation()
    {
        // The container can already be inactive here, for example after MoveToTaget hid it on an
        // earlier open.
        if (!itemShowAnimationContainer.gameObject.activeInHierarchy)
        {
            Debug.LogError("itemShowAnimationContainer active is false");
        }
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(4);
        itemShowAnimationContainer.gameObject.SetActive(true);

        var itemIDs = GameMediator_UGUI.Instance.selectedStartItemID;
        bool isShow = itemIDs.Count > 0 ? true : false;
        itemObj.gameObject.SetActive(isShow);
        // With items, the objective block sits higher (600 and 400); without items, it sits near
        // the centre at 100 and -100.
        if (isShow)
        {
            targetObj.transform.localPosition = new Vector3(0, 600, 0);
            animatorObj.transform.localPosition = new Vector3(0, 400, 0);
        }
        else
        {
            targetObj.transform.localPosition = new Vector3(0, 100, 0);
            animatorObj.transform.localPosition = new Vector3(0, -100, 0);
        }

        //get item image 
        if (itemIDs.Count > 0)
        {
            ModelInstance.Instance.audioService.Play(AudioId.PreGame, 0.26f, true);
         
            List<Image> itemImages = new List<Image>();
            // Sorts the shared selection list in place, so slot order and fly order follow
            // ascending item ID.
            itemIDs.Sort((a, b) =>
            {
                return a.CompareTo(b);
            });

            for (int i = 0; i < itemIDs.Count; i++)
            {
                var itemConf = ModelInstance.Instance.itemConfig.GetItemByID(itemIDs[i]);
                var itemSprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + itemConf.item_icon);
                itemSlots[i].sprite = itemSprite;
                
                //create item child
                GameObject typeGo = new GameObject();
                typeGo.transform.SetParent(itemSlots[i].transform);
                typeGo.transform.localScale = Vector3.one;
                typeGo.SetActive(true);
                typeGo.name = itemConf.item_icon;
                typeGo.transform.localPosition = Vector3.zero;

                itemImages.Add(itemSlots[i]);
                itemSlots[i].gameObject.SetActive(true);
            }

            float cellWidth = 200f;
            float posY = gridTransform.localPosition.y;
            // Centres the row by shifting it left by half the span from the first to the last
            // cell: 3 items give x = -(2*200)/2 = -200.
            gridTransform.localPosition = new Vector3(-(itemIDs.Count - 1) * cellWidth / 2, posY, 0);

            var itemConfig = ModelInstance.Instance.itemConfig.GetItemByID(itemIDs[0]);
            // Several items play the shared composite effect, and a single item plays the effect
            // from its own config. The fly-out starts only after the effect's wait ends.
            yield return StartCoroutine(PlayItemSpineAnimation(itemIDs.Count > 1 ? ItemConstants.ITEM_EFFECT_ID.CompositeItems : itemConfig.effect_id));
            yield return StartCoroutine(PlayItemFlyAnimation(itemImages));
        }
    }

    private IEnumerator PlayItemSpineAnimation(ItemConstants.ITEM_EFFECT_ID effectID)
    {
        // The dictionary indexer throws if the effect ID has no prefab in the map.
        string effectPrefab = ItemConstants.ItemEffectPrefabMap[effectID];
        GameObject effect = ResourcesEx.LoadResourcesOrLocal<GameObject>(effectPrefab);
        GameObject instance = GameObject.Instantiate(effect);
        instance.transform.SetParent(effectContainer);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.SetActive(true);
        SkeletonGraphic spineAnimation = instance.GetComponent<SkeletonGraphic>();

        //wait for spine.skeletionDataAsset awake.
        while (spineAnimation.AnimationState == null)
        {
            yield return null;
        }

        // Plays the skeleton's starting animation once. The fixed wait below, not the animation's
        // own length, decides when this coroutine ends: 2.8 s for the composite effect, 4.5 s for
        // a single item.
        TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, spineAnimation.startingAnimation, false);
        if (effectID == ItemConstants.ITEM_EFFECT_ID.CompositeItems)
        {
            yield return new WaitForSeconds(2.8f);
        }
        else
        { 
            yield return new WaitForSeconds(4.5f);
        }
    }

    /// <summary>
    /// Flies each item icon to the HUD element its effect applies to, one after another at 0.6 s
    /// each, and applies the effect after the icon lands. Then it signals the skill view to begin
    /// charging.
    /// </summary>
    public IEnumerator PlayItemFlyAnimation(List<Image> itemIcons)
    {               
        for (int i = 0; i < itemIcons.Count; i++)
        {
            var tmpIcon = itemIcons[i];
            // Icons are moved into the fly container first, so the tweens move them independently
            // of the grid.
            tmpIcon.rectTransform.SetParent(itemFlyAnimationContainer);
        }

        yield return null;

        float flyTime = 0.6f;

        for (int i = 0; i < itemIcons.Count; i++)
        {              
            var tmpIcon = itemIcons[i];

            string typeNameTmp = tmpIcon.transform.GetChild(0).name;
            // Throws if the icon name has no entry in the fly map; a name that maps to an
            // unhandled effect is logged by the default case.
            ItemConstants.ITEM_EFFECT_ID itemEffectID = ItemConstants.ItemImageFlyAniamtionMap[typeNameTmp];
            switch (itemEffectID)
            {
                case ItemConstants.ITEM_EFFECT_ID.AddStep:
                    var gameHudView = UIManager.GetUIComponent<GameHudView_UGUI>();
                    Transform movesTarget = gameHudView.movesView;
                    tmpIcon.rectTransform.DOMove(movesTarget.position, flyTime);
                    yield return new WaitForSeconds(flyTime);
                    tmpIcon.gameObject.SetActive(false);

                    GameMediator_UGUI.Instance.GetStartItemEffect_AddStep();
                    break;
                case ItemConstants.ITEM_EFFECT_ID.AddScore:
                    var gameHudView_s = UIManager.GetUIComponent<GameHudView_UGUI>();
                    Transform scoreTarge = gameHudView_s.scoreView;
                    tmpIcon.rectTransform.DOMove(scoreTarge.position, flyTime);
                    yield return new WaitForSeconds(flyTime);
                    tmpIcon.gameObject.SetActive(false);

                    // The score boost computed from 100 is sent to listeners as a SetScoreBuffArg.
                    int scoreUp = GameMediator_UGUI.Instance.GetStartItemEffect_AddScore(100);
                    var scoreBuffArg = new UIEventArgs.SetScoreBuffArg();
                    scoreBuffArg.scoreUp = scoreUp;
                    this.InvokeEvent(scoreBuffArg);
                    break;
                case ItemConstants.ITEM_EFFECT_ID.ChargeSkill:
                    var gameSkillView = UIManager.GetUIComponent<GameSkillView_UGUI>();
                    Transform chargeSkillTarget = gameSkillView.skillObj.transform;
                    tmpIcon.rectTransform.DOMove(chargeSkillTarget.position, flyTime);
                    yield return new WaitForSeconds(flyTime);
                    tmpIcon.gameObject.SetActive(false);

                    GameMediator_UGUI.Instance.GetStartItemEffect_ChargeSkillPercent();
                    break;
                case ItemConstants.ITEM_EFFECT_ID.RandomBomb:
                    //计算随机道具的世界坐标,需要转换两次
                    Dictionary<int, Entitas.Entity> items = GameMediator_UGUI.Instance.board.FindRandomItemWithComponent(LayerId.Items, 1);
                    Vector3 targetWorldPosition = Vector3.zero;
                    int targetIndex = 0;
                    Entitas.Entity targetItem = null;
                    // Only the first returned cell is used. Its view position goes through the
                    // main camera to screen space, then through the camera tagged UICamera back to
                    // world space, so the icon lands over that board cell. If no item is found,
                    // the icon flies to the world origin and the dispatch gets a null item and
                    // index 0.
                    foreach (var cellIndex in items.Keys)
                    {
                        GameMediator_UGUI.Instance.board.GetScreenPos(cellIndex);
                        targetItem = items[cellIndex];
                        targetIndex = cellIndex;
                        var viewCom = targetItem.GetComponent<ViewComponent>(CId.ViewComponent);
                        Vector3 localPos = viewCom.view.GetWorldPosition();
                        Vector3 screenPos = Camera.main.WorldToScreenPoint(localPos);
                        foreach (var camera in Camera.allCameras)
                        {
                            if (camera.tag == "UICamera")
                            {
                                targetWorldPosition = camera.ScreenToWorldPoint(screenPos);
                                break;
                            }
                        }
                        break;
                    }

                    tmpIcon.rectTransform.DOMove(targetWorldPosition, flyTime);
                    tmpIcon.rectTransform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), flyTime);
                    // The bomb item string is fetched while the icon flies and is dispatched to
                    // that cell once the icon lands.
                    string bombItemStr = GameMediator_UGUI.Instance.GetStartItemEffect_RanmdomBomb();

                    yield return new WaitForSeconds(flyTime);
                    tmpIcon.gameObject.SetActive(false);

                    GameMediator_UGUI.Instance.initItem.Dispatch(targetItem,
                               bombItemStr,
                               targetIndex,
                               new InitItemOptionsVO
                               {
                                   initFromLevelData = false
                               });
                    break;
                default:
                    Log.Error("unsupport item type name=" + typeNameTmp + " effect id=" + itemEffectID);
                    break;
            }
        }

        //通知开始技能充能
        GameObject _skillObj = UIManager.GetUIComponent<GameSkillView_UGUI>().gameObject;
        // Sent after every icon has flown; MoveToTaget sends the same event only when no items
        // were chosen.
        this.InvokeEvent(new UIEventArgs.LevelTargetFlyComplteArg()
        {
            viewName = "GameSkillView_UGUI",
            eventName = "gameskill",
            gameObj = _skillObj,
        });
    }
}
