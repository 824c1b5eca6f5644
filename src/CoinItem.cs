/*
 * A coin shop row: InitDate stores the row index and buy callback and fills the icon and texts,
 * and BuyGoods plays the button sound and queues that callback with the index through Loom.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CoinItem : MonoBehaviour {

    public Image icon;
    public Text coin;
    public Text dw;
    public Text info;
    private int _index;
    private System.Action<int> _buyCallBack;

    public void BuyGoods()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton);
        // If InitDate was never called, the callback is null and only a log line results.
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
    public void InitDate(int indx_, System.Action<int> callBack_, Sprite sp_, int coin_, string dw_, string info_)
    {
        _index = indx_;
        _buyCallBack = callBack_;
        dw.text = dw_;
        icon.sprite = sp_;
        coin.text = coin_.ToString();
        info.text = info_;
    }
}
