/*
 * Handles clicks on a map level button and on its story book. The level id is parsed from the
 * object's name, and the click is handled on the main thread. If that level is open for play, it
 * becomes the current level and the level start view opens; event levels get a title counted from
 * the first event level. The book click opens the story view with a background mask unless that
 * view is locked.
 */
using calmefen;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class LevelItemEvent : MonoBehaviour {
    public void ClickEvent() {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);

        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            int levelIndex = -1;
            // If the name is not a number, TryParse fails and sets levelIndex to 0, overwriting
            // the -1.
            int.TryParse(transform.name, out levelIndex);

            // A level opens when it is at or below the highest level the player can play (an event
            // level by its event map's progress); with nothing played yet, only level 1 opens.
            int maxLevel = LevelType.IsEventLevel(levelIndex) ? ModelInstance.Instance.user.GetMaxEventLevelIndex(ModelInstance.Instance.levelListService.currentEventID) + 1 : ModelInstance.Instance.user.maxWillClearLevelID;
            if (maxLevel >= levelIndex || (ModelInstance.Instance.user.maxWillClearLevelID == 0 && levelIndex == 1)) {
                ModelInstance.Instance.levelListService.currentLevelIndex = levelIndex;

                // Event titles count from the event map's start level S, so level S shows 1 and
                // level S + 2 shows 3.
                if (LevelType.IsEventLevel(levelIndex)) {
                    // 当进入活动关，需要进入活动标题的描述，否则进入常规关卡描述
                    UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs { specialTitle =
                        (levelIndex - ModelInstance.Instance.acitivtyConfigService.eventMap_1_startLevel +1 ).ToString(),
                        level = levelIndex});
                } else {
                    UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs { level = levelIndex });
                }
            }
        });
    }

    public void ClickBookEvent()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);

        if (!FunctionLocker.instance.isLockedView(typeof(StoryView_UGUI)))
        {
            StoryView_UGUI view = UIManager.OpenUI<StoryView_UGUI>(new UIViewArgs.OpenStoryForWhereArg { shouldShowBackgroudMask = true });
            GlobalGameFunction.PlayLargeViewOpenAnimation(view.gameObject);
        }
    }
}
