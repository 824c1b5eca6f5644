using System;
using UnityEngine;

// Views and parts the in-level views name that the first commit does not hold, with only the members those
// views call.

/// <summary>
/// The companion's victory art over the victory view: its Spine art is not in this source.
/// </summary>
public class VictorySpineView_UGUI : MonoBehaviour
{
    public void PlayAvatarAnimation(int starCount)
    {
    }

    public void PlayFullScreenVictoryAnimation(Spine.TrackEntry entry)
    {
    }
}

/// <summary>
/// The app-wide animations over every view, opened once at start.
/// </summary>
public class GlobalAnimationView_UGUI : MonoBehaviour
{
    public TapWhitespaceAnimation tapWhitespaceAnimation;
}

/// <summary>
/// The effect played where the screen is tapped. The click that sets the one-shot callback is such a tap:
/// when its animation ends the callback runs once and is cleared.
/// </summary>
public class TapWhitespaceAnimation : MonoBehaviour
{
    const float TAP_ANIMATION_TIME = 0.3f;

    public Action onPlayAnimationEndCallBack_OnceShot;

    float _playedTime;

    void Update()
    {
        if (onPlayAnimationEndCallBack_OnceShot == null) {
            _playedTime = 0;
            return;
        }
        _playedTime += Time.deltaTime;
        if (_playedTime < TAP_ANIMATION_TIME) return;
        var callBack = onPlayAnimationEndCallBack_OnceShot;
        onPlayAnimationEndCallBack_OnceShot = null;
        callBack();
    }
}

/// <summary>
/// Turns screen touches into the board's input; disabled, the board takes none.
/// </summary>
public class GlobalGameInput_UGUI : MonoBehaviour
{
    /// <summary>
    /// The Android back key (Escape) asks the top view to step back.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            calmefen.UIManager.BackRequest();
        }
    }
}

/// <summary>
/// A picture book shown by a tutorial step.
/// </summary>
public class TutorialPictureBookView_UGUI : MonoBehaviour
{
    public bool isPicturenBookAnimationEnd;
}

/// <summary>
/// The tutorial's pointing hand, in two drawings.
/// </summary>
public class TutorialHandView_UGUI : MonoBehaviour
{
    public GameObject hand_1;
    public GameObject hand_2;
}
