/*
 * A shop row for gem goods that shows either a normal price or a first-purchase offer. InitDate
 * stores the index and callback. When isFirst is set, it writes oldPrice and the current price
 * into the offer texts, shows the top badge and the disabled buy button, and hides the info text
 * and normal buy button; otherwise it fills the normal price and info. Both buy handlers lock UI
 * input for half a second, play the button sound and queue the callback.
 */
using UnityEngine;
using calmefen;
using UnityEngine.UI;
using System;

public class GemItem : MonoBehaviour
{

    public Image icon;
    public Text coin;
    public Text dw;
    public Text info;
    private int _index;
    public GameObject top;              //加成提示
    public Text saleTxt;               //加成数
    public GameObject btnBuy;           //购买
    public GameObject btnBuyDis;          //禁用购买按钮
    public Text gemNumOld;            //原来的价值
    public Text gemNum;                  //差值
    private System.Action<int> _buyCallBack;

    public void BuyGoods()
    {
        // The half-second lock keeps further taps out while the callback is queued.
        BlockInput.Instance.LockUI(0.5f);
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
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
    public void BuyGoodsFirst()
    {
        BlockInput.Instance.LockUI(0.5f);
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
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
    public void InitDate(int indx_, System.Action<int> callBack_, Sprite sp_, int coin_, string dw_, string info_, bool isFirst = false, int oldPrice = 0)
    {
        _index = indx_;
        _buyCallBack = callBack_;
        if (icon != null)
        {
            icon.sprite = sp_;
        }
        // Both price branches sit under this check, so with no coin text neither price is written.
        if (coin != null)
        {
            if (isFirst)
            {
                gemNumOld.text = oldPrice.ToString();
                gemNum.text = "¥" + coin_.ToString();
            }
            else
            {
                coin.text = "¥" + coin_.ToString();
                info.text = info_;

            }
        }
        dw.text = dw_;
        info.gameObject.SetActive(!isFirst);
        top.SetActive(isFirst);
        btnBuyDis.SetActive(isFirst);
        btnBuy.SetActive(!isFirst);
    }
}
