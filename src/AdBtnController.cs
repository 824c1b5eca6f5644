using System;
using UnityEngine;

/// <summary>
/// Drives a rewarded-ad button. No ad network exists here, so no ad is ever available: the button
/// stays hidden, a click shows nothing and no reward (nor its sure callback) comes.
/// </summary>
public class AdBtnController
{
    public enum AD_ID_TYPE
    {
        PLZAZ_GEM,
        STAGE_PROP,
        SHOP_HEART
    }

    private readonly GameObject _button;

    public AdBtnController(GameObject button, AD_ID_TYPE type)
    {
        _button = button;
    }

    /// <summary>
    /// The callback runs when an ad's reward is granted, which never happens here.
    /// </summary>
    public void setPopupSureCallback(Action callback)
    {
    }

    /// <summary>
    /// Shows the button while an ad is available.
    /// </summary>
    public void Refresh()
    {
        _button.SetActive(false);
    }

    public void OnClickAdBtnCallback()
    {
    }

    /// <summary>
    /// Gives back uses of an ad reward; none is ever used here.
    /// </summary>
    public static void revert(AD_ID_TYPE type, int count)
    {
    }
}
