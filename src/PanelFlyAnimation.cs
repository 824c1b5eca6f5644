using calmefen.Base;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The panel that flies items: a PlayItemFlyAnimation sent from this panel moves the source to the destination,
/// then plays the sound and runs the callback.
/// </summary>
public class PanelFlyAnimation : MonoBehaviour
{
    private void Awake()
    {
        gameObject.AddEvent<UIEventArgs.PlayItemFlyAnimation>(OnPlayItemFly);
    }

    private void OnPlayItemFly(object sender, BaseEventArg arg)
    {
        if (sender != (object)gameObject) {
            return;
        }
        var fly = (UIEventArgs.PlayItemFlyAnimation)arg;
        fly.sourceTarget.transform.DOMove(fly.destinationTarget.transform.position, 0.5f).OnComplete(() => {
            Alsanor.Hex4.ModelInstance.Instance.audioService.Play(fly.audioIDWhenFlyEnd);
            if (fly.onFlyEndCallBack != null) {
                fly.onFlyEndCallBack();
            }
        });
    }

    private void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }
}
