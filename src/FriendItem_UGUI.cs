using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Alsanor.Hex4;

/// <summary>
/// One player in the friend view: a friend, whom a heart is sent or who is deleted, or the player a search found,
/// who is added.
/// </summary>
public class FriendItem_UGUI : MonoBehaviour
{
    public Image head;
    public Text nameTx;
    public Text starTx;
    public Text levelTx;

    private FriendData _data;
    /// <summary>
    /// The friend's uid, or the invite code the player was found by.
    /// </summary>
    private string _id;

    public void SetData(FriendData data, string id)
    {
        _data = data;
        _id = id;
        head.sprite = data.head;
        nameTx.text = data.name;
        starTx.text = data.stars.ToString();
        levelTx.text = data.level.ToString();
    }

    public void OnClickGiveHeart()
    {
        gameObject.InvokeEvent(new GameDataEventArgs.GiveFriendEnergyArg() { friendID = _id });
    }

    public void OnClickDelete()
    {
        gameObject.InvokeEvent(new GameDataEventArgs.PrepareDeleteFriendArg() { friendID = _id });
    }

    public void OnClickAdd()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        gameObject.InvokeEvent(new GameDataEventArgs.AddFriendArg() { inviteCode = _id, name = _data.name });
    }
}
