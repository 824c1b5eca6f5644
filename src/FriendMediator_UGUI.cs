/*
 * Handles the friend screen's requests: each event handler calls the pitayaService, and each JSON
 * reply is read for a status where 200 means success, most other statuses open a connection-error
 * popup and thrown exceptions are logged. The friend list is rebuilt in two steps: a reply
 * carrying friend IDs goes to GetFriendDatasFromIds, which stores them in tempAllFriendIds and
 * asks for those players' data, and GetFriendListCallBack then fills allFriends in that ID order
 * and raises RefreshFriendView. Refresh, add and delete replies all feed this same path.
 * Searching, sending energy and asking for energy report through their own UI events.
 */
using calmefen;
using calmefen.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Pitaya.Services;


public class FriendMediator_UGUI : IMediator_UGUI
{
    private Action onFriendListGotCallBack;
    /// <summary>
    /// IDs of the latest friend ID reply; GetFriendListCallBack uses them to pick nodes out of the
    /// data reply, so each data reply is matched against whatever IDs were stored most recently.
    /// </summary>
    private List<string> tempAllFriendIds = new List<string>();

    public FriendMediator_UGUI()
    {

    }

    public void OnRegister()
    {
        this.AddEvent<GameDataEventArgs.SearchFriendArg>(OnSearchFriend);
        this.AddEvent<GameDataEventArgs.AddFriendArg>(OnAddFriend);
        this.AddEvent<GameDataEventArgs.RefreshFriendDataArg>(OnFriendListRefresh);
        this.AddEvent<GameDataEventArgs.PrepareDeleteFriendArg>(OnPrepareDeleteFriend);
        this.AddEvent<GameDataEventArgs.GiveFriendEnergyArg>(OnGiveFriendEnergy);
        this.AddEvent<GameDataEventArgs.AskFriendEnergyArg>(OnAskFriendEnergy);
    }

    public void OnRemove()
    {
        this.RemoveAllEvent();
    }

    public void BindAccout()
    {

    }

    private void GetFriendListCallBack(string json)
    {

        try
        {
            int status;
            var _rootJsonNode = JSON.Deserialize(json);
            // A reply that does not parse gives -1 and one without a status field gives 0; both
            // take the error branch.
            status = _rootJsonNode != null ? _rootJsonNode.GetInt("status", 0) : -1;

            if (status == 200)
            {
                var _listJsonNode = _rootJsonNode.GetNode("data");

                // The list is cleared before the loop, so an ID whose node has no user_name is
                // left out, and an exception partway leaves only the friends added before it, with
                // no refresh event.
                ModelInstance.Instance.pitayaService.allFriends.Clear();

                foreach(string uid in tempAllFriendIds)
                {
                    var node = _listJsonNode.GetNode(uid);
                    var user_name = node.GetString("user_name");
                    if(user_name != null)
                    {
                        var fData = new FriendData();
                        fData.uid = uid;
                        fData.name = DecodeBase64(node.GetString("user_name"));
                        fData.head = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + node.GetString("user_head"));
                        // Stars add up main and event levels: main stars 3 and 2 plus one event
                        // level with 1 give 6, and level is the count of main entries, here 2.
                        int m_totalStars = 0;
                        var levelsData = JSON.Deserialize<List<LevelData>>(node.GetString("main_levels_data"));
                        var activityLevelsData = JSON.Deserialize<Dictionary<int, List<LevelData>>>(node.GetString("event_levels_data"));

                        foreach (var levelData in levelsData)
                        {
                            m_totalStars += levelData.star;
                        }

                        foreach (var kv in activityLevelsData)
                        {
                            foreach (var levelData in kv.Value)
                            {
                                m_totalStars += levelData.star;
                            }
                        }

                        fData.stars = m_totalStars;
                        fData.level = levelsData.Count;

                        ModelInstance.Instance.pitayaService.allFriends.Add(fData);
                    }
                }

                this.InvokeEvent(new UIEventArgs.RefreshFriendView());
            }
            else
            {
                ShowConnectErrorView();
            }
        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to GetNotices: " + json, e.Message);
        }
    }

    /// <summary>
    /// Reads data as an array of IDs and hands it on; any status other than 200 opens the error
    /// popup.
    /// </summary>
    private void GetFriendsIdCallBack(string json)
    {
        
        try
        {

            int status;
            var _rootJsonNode = JSON.Deserialize(json);
            status = _rootJsonNode != null ? _rootJsonNode.GetInt("status", 0) : -1;

            if(status == 200)
            {
                var _listJsonNode = _rootJsonNode.GetCollection("data");
                GetFriendDatasFromIds(_listJsonNode);

            }
            else
            {
                ShowConnectErrorView();
            }
        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to GetFrienda: " + json, e.Message);
        }
    }

    /// <summary>
    /// Replaces the stored IDs before requesting name, level data and head for them; OnSearchFriend
    /// asks for the same four fields.
    /// </summary>
    private void GetFriendDatasFromIds(JSONArray json)
    {
        tempAllFriendIds.Clear();
        foreach (var item in json)
        {
            tempAllFriendIds.Add(item.AsString());
        }

        List<object> reqFields = new List<object>();
        reqFields.Add("user_name");
        reqFields.Add("main_levels_data");
        reqFields.Add("event_levels_data");
        reqFields.Add("user_head");

        ModelInstance.Instance.pitayaService.getPlayersDataList(tempAllFriendIds, reqFields, GetFriendListCallBack);
    }

    private void OnFriendListRefresh(object sender, BaseEventArg arg)
    {
        // Starts the two-step rebuild; the ID reply goes to GetFriendsIdCallBack.
        ModelInstance.Instance.pitayaService.getFriendIdList(GetFriendsIdCallBack);

    }
    private void OnAddFriend(object sender, BaseEventArg arg)
    {
        var argTmp = arg as GameDataEventArgs.AddFriendArg;
        // An empty code is ignored with no event, and the player's own invite code is answered
        // with Add_Self without any request.
        if(string.IsNullOrEmpty(argTmp.inviteCode))
        {
            return;
        }

        if(argTmp.inviteCode== ModelInstance.Instance.pitayaService.GetInviteID())
        {
            var tmpArg = new UIEventArgs.FriendAddResultArg();
            tmpArg.result = UIEventArgs.FriendAddResultArg.FriendAddResult.Add_Self;

            this.InvokeEvent(tmpArg);
        }
        else
        {
            // The lambda keeps the code and display name so the result event can carry them back.
            ModelInstance.Instance.pitayaService.addFriendByCode(argTmp.inviteCode, true, (string json) =>
             {
                 AddFriendCallBack(json, argTmp.inviteCode, argTmp.name);
             }
            );
        }
    }

    private void AddFriendCallBack(string json, string inviteCode, string name)
    {

        try
        {

            int status;
            var _rootJsonNode = JSON.Deserialize(json);
            status = _rootJsonNode != null ? _rootJsonNode.GetInt("status", 0) : -1;

            if (status == 200)
            {

                var dataNode = _rootJsonNode.GetNode("data");
                var addedNode = dataNode.GetCollection("added");
                var friendsNode = dataNode.GetCollection("friends");

                // On success the reply's friends array is the new ID list, so it restarts the data
                // request; the achievement gets its length, the full friend count.
                GetFriendDatasFromIds(friendsNode);

                this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Friend, friendsNode.Count, true));
                this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
                this.InvokeEvent(new UIEventArgs.FriendAddResultArg()
                {
                    result = UIEventArgs.FriendAddResultArg.FriendAddResult.Success,
                    inviteCode = inviteCode,
                    name = name
                });
            }
            else if (status == 405)
            {
                // Status 405 is reported as Has_Added rather than as a connection error.
                this.InvokeEvent(new UIEventArgs.FriendAddResultArg()
                {
                    result = UIEventArgs.FriendAddResultArg.FriendAddResult.Has_Added
                });
            }
            else
            {
                ShowConnectErrorView();
            }

        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to AddFrienda: " + json, e.Message);
        }
    }


    private void OnSearchFriend(object sender, BaseEventArg arg)
    {
        // As in OnAddFriend, an empty invite code ends the search with no request and no event.
        var argTmp = arg as GameDataEventArgs.SearchFriendArg;
        if (string.IsNullOrEmpty(argTmp.inviteCode))
        {
            return;
        }

        List<object> reqFields = new List<object>();
        reqFields.Add("user_name");
        reqFields.Add("main_levels_data");
        reqFields.Add("event_levels_data");
        reqFields.Add("user_head");

        ModelInstance.Instance.pitayaService.getPlayerDatasByCode(
            (string json) => { SearchIdCallBack(json, argTmp.inviteCode); },
            argTmp.inviteCode, reqFields);


    }

    /// <summary>
    /// user_name values are decoded as Base64 of UTF-8 text, so SGk= gives Hi; input that is not
    /// valid Base64 throws FormatException, which the calling handlers catch.
    /// </summary>
    private string DecodeBase64(string source)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(source));
    }

    private void SearchIdCallBack(string json, string inviteCode)
    {

        // Starts at 0 so that an exception before the status is read still counts as a failure
        // below.
        int status = 0;
        try
            {
            
            var eventArg = new UIEventArgs.FriendSearchDataArg();

            var _rootJsonNode = JSON.Deserialize(json);
            // There is no null check on the parsed root here, so an unparsable reply throws and
            // ends in the catch, which then shows the popup.
            status = _rootJsonNode.GetInt("status", 0);

            if (status == 200)
            {

                var dataNode = _rootJsonNode.GetNode("data");
                // With status 200 but no user_name the event is still raised, without searchedData
                // or the Success result being set. Only name, head and stars are filled here, not
                // level.
                if(dataNode.GetString("user_name")!=null)
                {
                    var searchData = new FriendData();
                    searchData.name = DecodeBase64(dataNode.GetString("user_name"));
                    searchData.head = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + dataNode.GetString("user_head"));
                    int m_totalStars = 0;
                    var levelsData = JSON.Deserialize<List<LevelData>>(dataNode.GetString("main_levels_data"));
                    var activityLevelsData = JSON.Deserialize<Dictionary<int, List<LevelData>>>(dataNode.GetString("event_levels_data"));

                    foreach (var levelData in levelsData)
                    {
                        m_totalStars += levelData.star;
                    }

                    foreach (var kv in activityLevelsData)
                    {
                        foreach (var levelData in kv.Value)
                        {
                            m_totalStars += levelData.star;
                        }
                    }

                    searchData.stars = m_totalStars;
                    eventArg.searchResult = UIEventArgs.FriendSearchDataArg.SearchResult.Success;
                    eventArg.searchedData = searchData;
                    eventArg.inviteCode = inviteCode;
                }
                this.InvokeEvent(eventArg);
            }
            

        }
        catch(Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to GetNotices: " + json, e.Message);
            status = 0;
        }

        // Runs outside the try so both non-200 replies and any exception show the popup.
        if(status!=200)
        {
            ShowConnectErrorView();
        }
    }

    private void OnGiveFriendEnergy(object sender, BaseEventArg arg)
    {
        var argTmp = arg as GameDataEventArgs.GiveFriendEnergyArg;
        IUser userService = ModelInstance.Instance.user;
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        ISettings settingService = ModelInstance.Instance.settings;
        SaveUserSignal saveUserSerivce = ModelInstance.Instance.saveUser;

        // The button sound plays before the request, whatever its outcome.
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        // The cooldown entry is the current time minus one minute, stored as DateTime.ToString()
        // text before the request, so it is kept whether or not the send succeeds.
        DateTime curDate = GlobalUtility.TimeNow;
        DateTime preDate = curDate.AddMinutes(-1);
        userService.friend_send_cd[ argTmp.friendID] = preDate.ToString();

        pitayaService.sendMail("heart", argTmp.friendID, 1, (string json) =>
        {
            try
            {
                int status;
                var _rootJsonNode = JSON.Deserialize(json);
                status = _rootJsonNode != null ? _rootJsonNode.GetInt("status", 0) : -1;

                if (status == 200)
                {
                    // Friend points and the save happen only on a 200 reply; the achievement adds
                    // 1 with false, where the login and friend counts pass totals with true.
                    userService.friendPoint += settingService.sendHeartFriendPoint;
                    saveUserSerivce.Dispatch(true);
                    this.InvokeEvent(new UIEventArgs.FriendRefreshGiveHeart());

                    this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Send_Energy, 1, false));
                    this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());

                }
                else
                {
                    ShowConnectErrorView();
                }
            }
            catch (Exception e)
            {
                Alsanor.Hex4.Log.Warning("Failed to send energy: " + json, e.Message);
            }

        });
    }
    private void OnAskFriendEnergy(object sender, BaseEventArg arg)
    {
        var argTmp = arg as GameDataEventArgs.AskFriendEnergyArg;

        IUser userService = ModelInstance.Instance.user;
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;

        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        // One request per friend ID, each with its own cooldown entry; a 200 reply needs no
        // action, and each failing reply calls ShowConnectErrorView separately.
        for(int i=0;i<argTmp.friendIDs.Count;i++)
        {
            DateTime curDate = GlobalUtility.TimeNow;
            DateTime preDate = curDate.AddMinutes(-1);
            userService.friend_request_cd[argTmp.friendIDs[i]] = preDate.ToString();

            pitayaService.sendMail("ask_heart", argTmp.friendIDs[i], 1, (string json) =>
            {
                try
                {
                    int status;
                    var _rootJsonNode = JSON.Deserialize(json);
                    status = _rootJsonNode != null ? _rootJsonNode.GetInt("status", 0) : -1;

                    if (status == 200)
                    {
                    }
                    else
                    {
                        ShowConnectErrorView();
                    }
                }
                catch (Exception e)
                {
                    Alsanor.Hex4.Log.Warning("Failed to ask energy: " + json, e.Message);
                }
            });
        }
      

    }

    private void OnPrepareDeleteFriend(object sender, BaseEventArg arg)
    {
        var argTmp = arg as GameDataEventArgs.PrepareDeleteFriendArg;
        // Deletion happens only from the confirm button's callback; the lambda keeps the friend ID
        // until then.
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
            content = "delete_friend_tips",
            onClickConfirmOKCallBack = () =>
            {
                ConfirmDeleteFriend(argTmp.friendID);
            }
        });


    }
    private void ConfirmDeleteFriend(string friendID)
    {
        // An empty ID is logged as an error and no request is sent.
        if(string.IsNullOrEmpty(friendID))
        {
            calmefen.Log.Error("Delete friend error: no friend id");
            return;
        }


        ModelInstance.Instance.pitayaService.deleteFriend(friendID, true, OnConfirmDeleteFriendCallBack);
    }

    private void OnConfirmDeleteFriendCallBack(string json)
    {
        try
        {
            int status;
            var _rootJsonNode = JSON.Deserialize(json);
            status = _rootJsonNode != null ? _rootJsonNode.GetInt("status", 0) : -1;

            if (status == 200)
            {
                var dataNode = _rootJsonNode.GetNode("data");
                var deleteNode = dataNode.GetCollection("deleted");
                var newFriendsNode = dataNode.GetCollection("friends");


                // The reply's friends array is the remaining ID list, which rebuilds allFriends
                // through the same path as a refresh.
                GetFriendDatasFromIds(newFriendsNode);

            }
            else
            {
                ShowConnectErrorView();
            }
        }
        catch (Exception e)
        {
            Alsanor.Hex4.Log.Warning("Failed to delete friend data: " + json, e.Message);
        }
    }

    /// <summary>
    /// Shared failure popup for non-200 replies, opened with the ConnectionError view type and the
    /// connection_error content.
    /// </summary>
    private void ShowConnectErrorView()
    {
        UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.ConnectionError,
            content = "connection_error",
        });
    }
}
