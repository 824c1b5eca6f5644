/*
 * Stops the current music, plays the finish-level sound and queues its own close through Loom 3.5
 * later, so the view removes itself without any input; its other handlers do nothing.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using GameData;

public class VictoryClearView_UGUI : MonoBehaviour
{
    public Spine.Unity.SkeletonGraphic spineTarget;
    
    private void OnUIOpen(BaseEventArg arg)
    {
       
        ModelInstance.Instance.audioService.StopMusic();
        ModelInstance.Instance.audioService.Play(AudioId.FinishLevel, 0.5f,true);

        Loom.QueueOnMainThread(() =>
        {
            UIManager.CloseUI<VictoryClearView_UGUI>();
        }, 3.5f);
    }
    private void OnUIResume(BaseEventArg arg)
    {

    }


    void RefreshView(BaseEventArg arg)
    {
        
    }


    void OnSpineAnimationEndCallBack(Spine.TrackEntry track)
    {

    }
}
