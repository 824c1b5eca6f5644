/*
 * Plays a booster's Spine effect in a UI view and then reports its end. OnUIInit keeps the boost,
 * index and signal from the start event, and OnUIOpen maps the boost type to an effect ID and
 * starts PlayItemEffect. The coroutine instantiates the effect under effectContainer, plays its
 * starting animation and raises a BoostEffectEndtArg carrying the same three values.
 */
using System.Collections;
using UnityEngine;
using calmefen.Base;
using Alsanor.Hex4;
using Alsanor.Hex4.Boosters;
using strange.extensions.signal.impl;
using Alsanor.Utils;
using ItemSystem;
using Spine.Unity;

public class BoostEffectView_UGUI: MonoBehaviour
{
    private IBoost boost;
    private int index;
    private Signal signal;
	public UnityEngine.Transform effectContainer;
    
    public void OnUIInit(BaseEventArg arg)
    {
        var realArg = arg as UIViewArgs.BoostEffectStartArg;
        boost = realArg.boost;
        index = realArg.index;
        signal = realArg.signal;
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        // The enum is parsed from the name of boost.type, so both enums must use matching member
        // names; OnUIInit must have set boost first.
        var effectID = EnumUtils.ParseEnum<ItemConstants.ITEM_EFFECT_ID>(boost.type.ToString());
        StartCoroutine(PlayItemEffect(effectID));
    }
    public void OnUIHide(BaseEventArg arg)
    {
    }
    public void OnUIResume(BaseEventArg arg)
    {
    }
    public void OnUIClose(BaseEventArg arg)
    {
    }

  

    private IEnumerator PlayItemEffect(ItemConstants.ITEM_EFFECT_ID effectID)
	{
        var effectPrefab = ItemConstants.ItemEffectPrefabMap[effectID];
        var effect = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>(effectPrefab);
        var instance = UnityEngine.Object.Instantiate(effect);

        instance.transform.SetParent(effectContainer);
        instance.transform.localPosition = UnityEngine.Vector3.zero;
        instance.transform.localScale = UnityEngine.Vector3.one;
        instance.SetActive(true);

        var spineAnimation = instance.GetComponent<SkeletonGraphic>();
        // Waits one frame at a time until the SkeletonGraphic has an AnimationState, since the
        // animation cannot be started before that.
        while (spineAnimation.AnimationState == null)
        {
            yield return null;
        }

        var entry = GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, spineAnimation.startingAnimation);
        Loom.QueueOnMainThread(() =>
        {
            var effectEndArg = new UIViewArgs.BoostEffectEndtArg();
            effectEndArg.boost = boost;
            effectEndArg.index = index;
            effectEndArg.signal = signal;
            EventManager.InvokeEvent(this, effectEndArg);
        }, entry.AnimationEnd);
	}
}
