using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts that views hold in their serialized lists.
/// </summary>
public static class ViewInnerDate
{
    /// <summary>
    /// A prop slot: its icon and button, its count text and the free-price mark.
    /// </summary>
    [Serializable]
    public class IcoTextDate
    {
        public Image icoObj;
        public Button buttonItem;
        public Text informTx;
        public GameObject freePrice;

        public void SetInform(string text)
        {
            informTx.text = text;
        }

        public void ShowHideObjTx(bool showObj, bool showText)
        {
            icoObj.gameObject.SetActive(showObj);
            informTx.gameObject.SetActive(showText);
        }

        public void ShowFreePrice(bool show)
        {
            freePrice.SetActive(show);
        }
    }
}
