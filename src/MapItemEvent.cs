/*
 * Map chapter behaviour. At start it removes the Image component from every child of its LevelList
 * node. Its book button opens the story view with a background mask only when the given level id
 * is in the user's picture-book unlock list and the view is not locked; otherwise the id is
 * logged.
 */
using calmefen;
using System;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class MapItemEvent : MonoBehaviour {
    void Start() {
        // 解决Image原件和遮罩(mask)组件层级问题 
        Transform levelList = this.transform.Find("LevelList");
        for (int i = levelList.childCount -1; i >= 0; i-- ) {
            Image image = levelList.GetChild(i).GetComponent<Image>();
            if (null != image) {
                Destroy(image);
            }
        }
    }

    public void ClickBookEvent(int unlockLevelID)
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);

        if (ModelInstance.Instance.user.pictureBookUnlockList.Contains(unlockLevelID)
            && !FunctionLocker.instance.isLockedView(typeof(StoryView_UGUI)))
        {
            StoryView_UGUI view = UIManager.OpenUI<StoryView_UGUI>(new UIViewArgs.OpenStoryForWhereArg { shouldShowBackgroudMask = true });
            GlobalGameFunction.PlayLargeViewOpenAnimation(view.gameObject);
        }
        else
        {
            Log.Info("MapItemEvent ClickBookEvent erorr: need cleared level id=" + unlockLevelID);
        }
    }
}
