/*
 * Shows a purchase dialog for a single level prop. Opening or resuming with a LevelBuyPropArg runs
 * ShowDateInfor, which adjusts the layout to the screen ratio, highlights the matching item
 * background and remembers the prop id and type. It then fills the texts, icon and price through
 * the PreStart or GameInner branch. UpdateBuyButton chooses the normal or the discount button
 * depending on IsDiscountProps. Buying rebuilds a LevelBuyPropArg from the stored id, closes the
 * dialog and raises that event. SmallViewClose uses the stored prop type to pick which map views
 * to hide or reopen.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using calmefen.ContainerEx;
using Alsanor.Hex4;

public class GamePropBuyView_UGUI : MonoBehaviour {
    /// <summary>
    /// Holds the widgets of one price button. textPriceBefore is written only on the discount
    /// button.
    /// </summary>
    [Serializable]
    public class BuyButtonInfo
    {
        public GameObject panelTarget;
        public Image imageIcon;
        public Text textPriceBefore;
        public Text textPrice;
    }

    public GameObject objCont;
    public Image iconIg;
    public Text titelInfor;
    public Text propInfor;
    public Text amount;
    public GameObject rubyIcon;
    public GameObject coinIcon;
    public Text currency;

    public List<GameObject> buyPropBgs = new List<GameObject>();

    public BuyButtonInfo defaultBuyButton;
    public BuyButtonInfo discountBuyButton;

    /// <summary>
    /// Filled by ShowDateInfor and read later by ClickBuyProp and SmallViewClose; the id is -1
    /// until the first open.
    /// </summary>
    private int _propConfId = -1;
    private PropType _curPropTyep;

    public void OnUIInit(BaseEventArg arg){
    }

    public void OnUIOpen(BaseEventArg arg){
        this.ShowDateInfor (arg);
    }

    public void WillUIPopup(BaseEventArg arg) {
        OnCloseBt();
    }

    void ShowDateInfor(BaseEventArg arg)
    {
        this.ForIPhoneX ();
        // The argument must be a LevelBuyPropArg; any other type makes the cast throw.
        var data = (GameDataEventArgs.LevelBuyPropArg)arg;
        var levelItemDiscount = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex);
        var itemList = levelItemDiscount.GetLevelItems();
        var iteminfo = ModelInstance.Instance.itemConfig.GetItemByID(data.propConfId);
        this.titelInfor.text = Localization.GetText(iteminfo.itemName);
        // Backgrounds are matched to the level's item list by index. Items past the end of
        // buyPropBgs are skipped, and backgrounds past the end of the item list keep their earlier
        // state. Example: items [A, B, C], prop B and two backgrounds give bg0 off and bg1 on.
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (this.buyPropBgs.Count > i)
            {
                this.buyPropBgs[i].SetActive(itemList[i].item_id == data.propConfId);
            }
        }

        int currentLevel = ModelInstance.Instance.levelListService.currentLevelIndex;
        _propConfId = data.propConfId;
        _curPropTyep = iteminfo.propType;
        // The id and type are stored before this switch. For an unsupported type only an error is
        // logged, and the texts and buttons keep their previous content.
        switch (iteminfo.propType)
        {
            case PropType.PreStart:
                BuyStartLevelProp(data, currentLevel);
                break;
            case PropType.GameInner:
                BuyLevelProp(data, currentLevel);
                break;
            default:
                Log.Error("ShowDateInfor error: unsupport type=" + iteminfo.propType);
                break;
        }
    }

    void BuyStartLevelProp(GameDataEventArgs.LevelBuyPropArg _PropArg, int _Level)
    {
        var propInfo = ModelInstance.Instance.itemConfig.GetItemByID (_PropArg.propConfId);
        if (propInfo != null)
        {
            this.propInfor.text = Localization.GetText(propInfo.item_des_key);
            this.iconIg.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + propInfo.item_icon);
            amount.text = "X " + propInfo.amount.ToString();
            this.UpdateBuyButton(propInfo);
        } else{
            Log.Error("no prop id: " + _PropArg.propConfId.ToString());
        }
    }

    void BuyLevelProp(GameDataEventArgs.LevelBuyPropArg _PropArg, int _Level)
    {
        var propInfo = ModelInstance.Instance.itemConfig.GetItemByID (_PropArg.propConfId);
        if (propInfo != null)
        {
            // These are two separate checks. For any other cost type the wallet icons and the
            // balance text are left unchanged.
            if (propInfo.costtype == CostType.Gem)
            {
                rubyIcon.SetActive(true);
                coinIcon.SetActive(false);
                currency.text = ModelInstance.Instance.user.currency.ToString();
            } 
            if (propInfo.costtype == CostType.Coin) 
            {
                rubyIcon.SetActive(false);
                coinIcon.SetActive(true);
                currency.text = ModelInstance.Instance.user.coin.ToString();
            }
            
            this.propInfor.text = Localization.GetText(propInfo.item_des_key);
            this.iconIg.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + propInfo.item_icon);
            amount.text = "X " + propInfo.amount.ToString();
            this.UpdateBuyButton(propInfo);
        } else{
            Log.Error("no prop id: " + _PropArg.propConfId.ToString());
        }
    }

    public void OnUIHide(BaseEventArg arg){
    }

    public void OnUIResume(BaseEventArg arg)
    {
        this.ShowDateInfor (arg);
    }

    /// <summary>
    /// Two independent layout tweaks. A height/width quotient of at least 2 moves Content down to y
    /// -145, and a ratio of at most 1.4 shifts objCont right by 100. Example: 2048 by 1536 gives 1
    /// on the first check (no move) and 1.33 on the second (shift).
    /// </summary>
    void ForIPhoneX(){
        if (Screen.height/Screen.width >=2)
        {
            this.transform.Find("Content").transform.localPosition = new Vector3(0,-145,0);
        }

        if (1f*Screen.height/Screen.width <= 1.4f)
        {
            this.objCont.GetComponent<RectTransform>().anchoredPosition = new Vector3(100,0,0);
        }
    }

    public void OnUIClose(BaseEventArg arg) {
        // Closing removes all events, just as destruction does.
        OnDestroy ();
    }
        
    public void ClickBuyProp() {
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.NeutralButton, 0.26f, true);
        // The event is rebuilt from the stored id, with propNum taken from the item's configured
        // amount. The dialog closes before the event is raised.
        Loom.QueueOnMainThreadForDefaultButton(() => {
            var buyPropArg = new GameDataEventArgs.LevelBuyPropArg();
            buyPropArg.propConfId = this._propConfId;
            var iteminfo = ModelInstance.Instance.itemConfig.GetItemByID(this._propConfId);
            buyPropArg.propNum = iteminfo.amount;
            this.SmallViewClose();
            this.InvokeEvent(buyPropArg);
        });
    }

    public void OnCloseBt() {
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        this.SmallViewClose();
    }

    /// <summary>
    /// Example: a GameInner prop only hides the map top view. A PreStart prop reopens the map top
    /// view and the level start view for the current level.
    /// </summary>
    public void SmallViewClose()
    {
        if (this._curPropTyep == PropType.GameInner)
        {
            UIManager.HideUI<MapScreenTopView_UGUI>();
        }
        else
        {
            UIManager.OpenUI<MapScreenTopView_UGUI>();
            UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs
            {
                level = ModelInstance.Instance.levelListService.currentLevelIndex
            });
        }
        UIManager.HideUI<GamePropBuyView_UGUI>();
    }

    void UpdateBuyButton(IItem itemInfo)
    {
        // Exactly one of the two buttons is shown.
        var isDiscount = IsDiscountProps(itemInfo);
        defaultBuyButton.panelTarget.SetActive(!isDiscount);
        discountBuyButton.panelTarget.SetActive(isDiscount);
        Image imageIcon = null;
        if (!isDiscount)
        {
            defaultBuyButton.textPrice.text = itemInfo.price.ToString();
            imageIcon = defaultBuyButton.imageIcon;
        }
        else
        {
            // The pre-discount price is derived as price / discountRate, so a price of 60 at a
            // rate of 0.5 shows 120 struck against 60.
            discountBuyButton.textPriceBefore.text = (itemInfo.price / itemInfo.discountRate).ToString() ;
            discountBuyButton.textPrice.text = itemInfo.price.ToString();
            imageIcon = discountBuyButton.imageIcon;
        }

        if (imageIcon != null)
        {
            string iconName = string.Empty;
            // Only Gem and Coin have icons. Any other cost type is logged, and the load below
            // still runs.
            switch (itemInfo.costtype)
            {
                case CostType.Gem:
                    iconName = "RubyIcon";
                    break;
                case CostType.Coin:
                    iconName = "coin_HD";
                    break;
                default:
                    Log.Error("GamePropBuyView_UGUI UpdateBuyButton error: unsupport cost type=" + itemInfo.costtype);
                    break;
            }

            imageIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(
                "Kikirara/ItemImage/" + iconName);
        }
    }

    /// <summary>
    /// An item is discounted only when the activity for its prop type is open and its discountRate
    /// is below 1. Example: a PreStart item with DiscountStartItem open and rate 0.5 returns true;
    /// at rate 1 it returns false.
    /// </summary>
    bool IsDiscountProps(IItem itemInfo)
    {
        var acService = ModelInstance.Instance.acitivtyConfigService;
        var isOpenedDiscountProp = false;
        isOpenedDiscountProp |= itemInfo.propType == PropType.PreStart && acService.IsOpenedActivity(ActivityType.DiscountStartItem);
        isOpenedDiscountProp |= itemInfo.propType == PropType.GameInner && acService.IsOpenedActivity(ActivityType.DiscountLevelItem);
        return isOpenedDiscountProp && itemInfo.discountRate < 1f;
    }

    void OnDestroy () {
        this.gameObject.RemoveAllEvent ();
    }
}
