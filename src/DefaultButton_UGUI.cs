/*
 * Adds press feedback to a Button on the same object. Each click locks UI input for lockInputTime
 * seconds and plays the Animator's Pressed state. The listener is added on enable and removed on
 * disable, so it is registered once per enabled period. SetButtonEnable also locks input, and
 * switches the button with a matching animation state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultButton_UGUI : MonoBehaviour
{
    Animator animator;
    Button button;
    public float lockInputTime = 0.8f;

    void OnEnable()
    {
        button = transform.gameObject.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(DefaultButtonAnimation);
        }
    }

    void DefaultButtonAnimation()
    {
        BlockInput.Instance.LockUI(lockInputTime);
        PlayAnimation("Pressed");
    }

    public void SetButtonEnable(bool enable)
    {
        BlockInput.Instance.LockUI(lockInputTime);
        if (enable)
        {
            PlayAnimation("Highlighted");
            button.enabled = true;
        }
        else
        {
            PlayAnimation("Disabled");
            button.enabled = false;
        }
    }

    void PlayAnimation(string animationName)
    {
        // The Animator is looked up on every play; without one the animation is skipped and
        // nothing else changes.
        animator = GetComponent<Animator>();
        if (null == animator)
        {
            return;
        }
        animator.Play(animationName);
    }

    void OnDisable()
    {
        if (button != null)
        {
            button.onClick.RemoveListener(DefaultButtonAnimation);
        }
    }

}
