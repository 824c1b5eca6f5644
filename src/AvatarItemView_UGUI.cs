/*
 * Fills one avatar cell with its icon, background and localized name, choosing the normal or
 * locked icon by whether the user owns the avatar. Clicks are reported through a
 * SetCurrentSelectAvatarArg event that carries this view.
 */
using UnityEngine;
using Alsanor.Hex4;
using UnityEngine.UI;
using calmefen.Base;

public class AvatarItemView_UGUI : MonoBehaviour {

    public Image imageIcon;
    public Image imageIconBg;
    public Text textName;

    public IAvatar avatarInfo;
    
	public void RefreshItem(IAvatar avatarInfo)
    {
        this.avatarInfo = avatarInfo;

        // An empty icon or lockIcon name leaves imageIcon's current sprite in place.
        if (ModelInstance.Instance.user.HasGotAvatar(avatarInfo.id))
        {
            if (!string.IsNullOrEmpty(avatarInfo.icon))
            {
                imageIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/Avatar/AvatarIcon/" + avatarInfo.icon);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(avatarInfo.lockIcon))
            {
                imageIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/Avatar/AvatarIcon/" + avatarInfo.lockIcon);
            }
        }
        
        textName.text = Localization.GetText(avatarInfo.name);

        imageIconBg.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/Avatar/AvatarBackground/" + avatarInfo.iconBg);
    }

    public void OnClick()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        // The event carries this view, and SetSelectAvatar reads avatarInfo from the view it is
        // given, so RefreshItem must run before a click.
        EventManager.InvokeEvent(this, new UIEventArgs.SetCurrentSelectAvatarArg { 
            avatarItemView = this
        });
    }
}
