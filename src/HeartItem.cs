/*
 * A shop row for heart goods that either forwards taps to a purchase callback or hands them to an
 * ad button controller. InitDate fills the texts and icon, toggles the sibling gemIcon and, for
 * rows without a gem price, switches the info and coin texts to wrapping best-fit boxes of fixed
 * size. setAdBtnController stores a controller and starts a once-per-second refresh of it, which
 * OnDestroy cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HeartItem : MonoBehaviour {

    public Image icon;
    public Text coin;
    public Text dw;
    public Text info;
    private int _index;
    private System.Action<int> _buyCallBack;
    public GameObject buyBtn;

    private AdBtnController _adBtnController;

    public void BuyGoods()
    {
        // Once a controller is set, taps go only to it and the purchase callback is no longer
        // called.
        if(_adBtnController != null)
        {
             //播放广告
            _adBtnController.OnClickAdBtnCallback();
        }
        else {
            Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton);
            Loom.QueueOnMainThreadForDefaultButton(() => {
                if (_buyCallBack != null)
                {
                    _buyCallBack(_index);
                }
                else
                {
                    calmefen.Log.Info("ShopDateItem=>BuyGem()=>_buyCallBack is Null");
                }
            });
        }
    }
    public void InitDate(int indx_, System.Action<int> callBack_, Sprite sp_, string coin_, string dw_, string info_, bool isShowCoin = true)
    {
        _index = indx_;
        _buyCallBack = callBack_;
        dw.text = dw_;
        icon.sprite = sp_;
        coin.text = coin_;
        info.text = info_;
        // The gem icon is found by name among the children of the coin text's parent.
        coin.transform.parent.Find("gemIcon").gameObject.SetActive(isShowCoin);
        if(!isShowCoin)
        {
            //文本自动适应
            info.horizontalOverflow = HorizontalWrapMode.Wrap;
            info.verticalOverflow = VerticalWrapMode.Truncate;
            info.resizeTextForBestFit = true;
            info.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 305f);
            info.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 70f);

            coin.horizontalOverflow = HorizontalWrapMode.Wrap;
            coin.verticalOverflow = VerticalWrapMode.Truncate;
            coin.resizeTextForBestFit = true;
            coin.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 197f);
            coin.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 108f);
            coin.transform.localPosition = new Vector3(-5, 0, 0);
        }
    }
    public void setAdBtnController(AdBtnController adBtnController)
    {
        this._adBtnController = adBtnController;
        // The first refresh runs at once, then every second until cancelled.
        InvokeRepeating("adBtnRefresh", 0, 1);
    }

    private void adBtnRefresh()
    {
        if(_adBtnController != null)
        {
            _adBtnController.Refresh();
        }
        
    }

    private void OnDestroy()
    {
        // Repeating calls are cancelled only when a controller was set, the one case that starts
        // them.
        if(_adBtnController != null)
        {
            CancelInvoke("adBtnRefresh");
        }
       
    }

}
