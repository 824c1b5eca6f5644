/*
 * Drives the friend panel through events. OnUIInit subscribes the handlers. OnUIOpen hides the
 * search row, clears the result text, shows the friend points and asks for fresh friend data.
 * Replies arriving later rebuild the list from the service's friends, fill the searched row or
 * report an add outcome. Button handlers raise events carrying uids or invite codes, and closing
 * plays a shrink animation whose end calls LargeViewClose.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// The friend list; the map screens open it. Opening asks for the list; a player is searched by invite code and the
/// one found can be added; hearts are asked of all friends. The friend points show what sending hearts earned.
/// </summary>
public class FriendView_UGUI : MonoBehaviour
{
    public ListView friendList;
    public Text friendPointTx;
    public InputField searchInput;
    public FriendItem_UGUI searchedItem;
    /// <summary>
    /// A failed search or the add's outcome.
    /// </summary>
    public Text resultTx;

    public void OnUIInit(BaseEventArg arg)
    {
        // Replies to the events this view raises arrive through these subscriptions, which
        // OnDestroy removes.
        gameObject.AddEvent<UIEventArgs.RefreshFriendView>(OnRefreshFriendView, false);
        gameObject.AddEvent<UIEventArgs.FriendSearchDataArg>(OnFriendSearchData, false);
        gameObject.AddEvent<UIEventArgs.FriendAddResultArg>(OnFriendAddResult, false);
        gameObject.AddEvent<UIEventArgs.FriendRefreshGiveHeart>(OnFriendRefreshGiveHeart, false);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        searchedItem.gameObject.SetActive(false);
        resultTx.text = "";
        // Nulls are fine here because the handler reads neither sender nor arg.
        OnFriendRefreshGiveHeart(null, null);
        gameObject.InvokeEvent(new GameDataEventArgs.RefreshFriendDataArg());
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    private void OnRefreshFriendView(object sender, BaseEventArg arg)
    {
        // The list is rebuilt from scratch each time, so a friend gone from the service
        // disappears.
        friendList.ClearItem(true);
        foreach (var friend in ModelInstance.Instance.pitayaService.allFriends)
        {
            GameObject item = friendList.PopItemFromCacheOrCreateFromModel();
            // The uid is what this row's heart and delete events carry.
            item.GetComponent<FriendItem_UGUI>().SetData(friend, friend.uid);
            friendList.AddItem(item);
        }
    }

    private void OnFriendSearchData(object sender, BaseEventArg arg)
    {
        var search = (UIEventArgs.FriendSearchDataArg)arg;
        bool found = search.searchResult == UIEventArgs.FriendSearchDataArg.SearchResult.Success;
        searchedItem.gameObject.SetActive(found);
        if (found)
        {
            // The invite code is stored instead of a uid, so the row's add button sends it back.
            searchedItem.SetData(search.searchedData, search.inviteCode);
        }
        // A successful search also clears an earlier failure message.
        resultTx.text = found ? "" : Localization.GetText("friend_search_fail");
    }

    private void OnFriendAddResult(object sender, BaseEventArg arg)
    {
        searchedItem.gameObject.SetActive(false);
        // The key is the result's string form appended to friend_add_.
        resultTx.text = Localization.GetText("friend_add_" + ((UIEventArgs.FriendAddResultArg)arg).result);
    }

    private void OnFriendRefreshGiveHeart(object sender, BaseEventArg arg)
    {
        friendPointTx.text = ModelInstance.Instance.user.friendPoint.ToString();
    }

    public void OnClickSearch()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        // The input text is sent as typed, so empty text is not stopped here.
        gameObject.InvokeEvent(new GameDataEventArgs.SearchFriendArg() { inviteCode = searchInput.text });
    }

    public void OnClickAskHeart()
    {
        // Every friend in the service's current list is asked by uid, so an empty list sends an
        // empty request.
        gameObject.InvokeEvent(new GameDataEventArgs.AskFriendEnergyArg()
        {
            friendIDs = ModelInstance.Instance.pitayaService.allFriends.Select(f => f.uid).ToList()
        });
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
        });
    }

    public void LargeViewClose()
    {
        // This runs by reflection once the close animation ends.
        UIManager.CloseUI<FriendView_UGUI>();
    }

    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }
}
