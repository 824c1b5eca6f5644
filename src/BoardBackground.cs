/*
 * Sets the board's background sprite from the theme of the current level when a
 * SetBoardBackgroundArg event arrives; in Awake it also scales the sprite up on tall screens.
 */
using UnityEngine;
using Alsanor.Hex4;
using calmefen.Base;
using Cave;

public class BoardBackground : MonoBehaviour
{
    public SpriteRenderer spriteRanderer;

    private void Awake()
    {
        ForIPhoneX();
        EventManager.AddEvent<UIViewArgs.SetBoardBackgroundArg>(this, SetBackground);
    }

    private void SetBackground(object sender, BaseEventArg arg)
    {
        var currentLevelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
        // For a treasure level, the theme is looked up by the level ID that
        // TreasureConfig.GetUnlockLevelID returns.
        if (LevelType.IsTreasureLevel(currentLevelIndex))
        {
            currentLevelIndex = TreasureConfig.GetUnlockLevelID(currentLevelIndex);
        }
        
        var currentTheme = ModelInstance.Instance.themeLevelList.getThemeByLevel(currentLevelIndex);
        var path = "Lorvovia/Background/" + currentTheme.themeBg;
        Sprite themespr = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>(path);
        spriteRanderer.sprite = themespr;
    }

    private void ForIPhoneX()
    {
        var screenHeight = Screen.height;
        var screenWidth = Screen.width;
        // This is integer division, so only screens at least twice as tall as wide, such as 2436
        // by 1125, get the 1.93 scale.
        if (screenHeight / screenWidth >= 2)
        {
            spriteRanderer.transform.localScale = new Vector3(1.93f, 1.93f, 1);
        }
    }

    private void OnDestroy()
    {
        EventManager.RemoveAllEvent(this);
    }
}
