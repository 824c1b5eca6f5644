using System;
using UnityEngine;

// Views and parts the in-level views name, with only the members those views call.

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
/// The game's global input: the back key, and screen touches turned into the board's input; disabled, it takes
/// none. Which cell a touch is on is the engine's to say: its pointer callbacks call OnCellDown, OnCellEnter and
/// OnCellUp with the cell's index.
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

    int _touchIndex = -1;
    int _dragIndex = -1;

    /// <summary>
    /// A touch goes down on a cell.
    /// </summary>
    public void OnCellDown(int index)
    {
        _touchIndex = index;
        _dragIndex = -1;
    }

    /// <summary>
    /// The touch moves on to another cell: a drag from the first cell starts, and reaches this one.
    /// </summary>
    public void OnCellEnter(int index)
    {
        if (_touchIndex < 0 || index == _touchIndex) return;
        if (_dragIndex < 0) Raise(new GamingEventArgs.BoardDragStartEventArg { startIndex = _touchIndex });
        _dragIndex = index;
        Raise(new GamingEventArgs.BoardDragEventArg { startIndex = _touchIndex, endIndex = index });
    }

    /// <summary>
    /// The touch is lifted: a drag ends on the last cell it reached; a touch that did not move taps its cell.
    /// </summary>
    public void OnCellUp()
    {
        if (_dragIndex >= 0) Raise(new GamingEventArgs.BoardDragEndEventArg { startIndex = _touchIndex, endIndex = _dragIndex });
        else if (_touchIndex >= 0) Raise(new GamingEventArgs.BoardTapEventArg { index = _touchIndex });
        _touchIndex = _dragIndex = -1;
    }

    /// <summary>
    /// Only while enabled and the level's board accepts input.
    /// </summary>
    void Raise(calmefen.Base.BaseEventArg arg)
    {
        var board = Alsanor.Hex4.GameMediator_UGUI.Instance.boardView;
        if (enabled && board != null && board.acceptingInput) this.InvokeEvent(arg);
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
