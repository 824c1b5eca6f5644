using UnityEngine;

/// <summary>
/// Drives a rewarded-ad button. No ad network exists here, so no ad is ever available: the button
/// stays hidden and a click shows nothing and gives no reward.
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
    /// Shows the button while an ad is available.
    /// </summary>
    public void Refresh()
    {
        _button.SetActive(false);
    }

    public void OnClickAdBtnCallback()
    {
    }
}
