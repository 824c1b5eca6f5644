/*
 * Lets the player share a screenshot or a picture book page to Facebook, LINE, Twitter or
 * Instagram, and reports the result in a popup. OnUIOpen records which kind of open argument
 * arrived. That choice decides whether the reward text is shown, which picture the Facebook link
 * names, whether a successful share grants a reward, and whether a task log is sent. Each platform
 * button sends an analytics event and then calls shareToTarget, which locks input, raises an
 * achievement refresh, starts the platform share, queues the view's close and sends the log. Every
 * platform result ends in ShareResultCallback. LINE, Twitter and Instagram send the file at
 * ScreenshotFileName, which GameTaskView_UGUI.TakeScreenshot writes before it opens this view for
 * a task share.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameTaskShareView_UGUI : MonoBehaviour
{
    /// <summary>
    /// Hashtags handed to Twitter Compose together with the message and the screenshot path.
    /// </summary>
    private string[] TWITTER_SHARE_TAG = new string[] { "#KikiLala" };

    /// <summary>
    /// The Facebook, LINE and Twitter messages are built the same way, from the "screen_shot_desc"
    /// key with the invite ID as the format argument, and they are rebuilt on each read.
    /// </summary>
    private string FB_SHARE_MESSAGE
    {
        get
        {
            return calmefen.Base.Localization.GetTextFormat("screen_shot_desc", Pitaya.Services.PitayaService.Instance.GetInviteID());
        }
    }

    private string LINE_SHARE_MESSAGE
    {
        get
        {
            return calmefen.Base.Localization.GetTextFormat("screen_shot_desc", Pitaya.Services.PitayaService.Instance.GetInviteID());
        }
    }

    private string TWITTER_SHARE_MESSAGE
    {
        get
        {
            return calmefen.Base.Localization.GetTextFormat("screen_shot_desc", Pitaya.Services.PitayaService.Instance.GetInviteID());
        }
    }

    /// <summary>
    /// Set only when the view is opened with a task share argument; being non-null is what marks
    /// the view as being in task mode for every later method.
    /// </summary>
    UIViewArgs.OpenTaskShareViewArg taskopenArg;

    /// <summary>
    /// Assigned only when the open argument is not a task argument, and read only while taskopenArg
    /// is null.
    /// </summary>
    UIViewArgs.OpenPictureShareViewArg sharePicutreBookOpenArg;

    public GameObject rewardDescriptObj;


    //---------------------------------------------------
    // ui event
    //---------------------------------------------------
    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        // The as-cast gives null for a null argument or any other argument type, and that sends
        // the view down the picture book branch.
        taskopenArg = arg as UIViewArgs.OpenTaskShareViewArg;
        if (taskopenArg != null)
        {
            // The reward text is shown only for task shares, because only they can grant the
            // "album_share" mail in ShareResultCallback.
            rewardDescriptObj.SetActive(true);
        }
        else
        {
            sharePicutreBookOpenArg = arg as UIViewArgs.OpenPictureShareViewArg;
            rewardDescriptObj.SetActive(false);
        }
    }

    public void OnUIHide(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIResume(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIClose(calmefen.Base.BaseEventArg arg)
    {
    }

    /// <summary>
    /// Plays the close sound and the small-view close animation; shareToTarget also queues this
    /// after every share attempt.
    /// </summary>
    public void OnCloseBt()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f);
        GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
    }

    /// <summary>
    /// Closes the view through UIManager directly, with no sound.
    /// </summary>
    public void SmallViewClose()
    {
        calmefen.UIManager.CloseUI<GameTaskShareView_UGUI>();
    }

    public enum ShareTarget
    {
        FACEBOOK,
        LINE,
        TWITTER,
        INSTAGRAM,
    }


    /// <summary>
    /// Runs the shared steps for every platform, then the platform-specific share. The achievement
    /// refresh is raised with a count of 1 before any result is known, so it counts attempts
    /// whatever their outcome.
    /// </summary>
    void shareToTarget(ShareTarget target)
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        // Blocks input for 2 seconds so repeated taps cannot start several shares at once.
        BlockInput.Instance.LockUI(2f);
        this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Share, 1, false));
        switch (target)
        {
            case ShareTarget.FACEBOOK:
                {
                    Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
                    // The Facebook branch plays the button sound again and adds a 0.5-second lock
                    // on top of the 2-second one.
                    BlockInput.Instance.LockUI(0.5f);
                    string tempInviteID = Pitaya.Services.PitayaService.Instance.GetInviteID();
                    SystemLanguage locale = calmefen.Localization.GetCurrentLanguage();
                    string currentLocale = string.Empty;

                    string prefix = "share_";
                    string suffix = ".html";
                    string finalLocale;

                    // Maps the language to a page file and a lang value. Japanese gives
                    // share_Japanese.html and Japanese; any of the three Chinese values gives
                    // share_Chinese.html and Chinese; every other language, French for example,
                    // falls back to share_English.html and English.
                    finalLocale = locale.ToString();

                    if (locale == SystemLanguage.Japanese)
                    {
                        currentLocale = prefix + locale.ToString() + suffix;
                        finalLocale = locale.ToString();
                    }
                    else if (locale == SystemLanguage.Chinese || locale == SystemLanguage.ChineseSimplified || locale == SystemLanguage.ChineseTraditional)
                    {
                        currentLocale = prefix + "Chinese" + suffix;
                        finalLocale = "Chinese";
                    }
                    else
                    {
                        currentLocale = "share_English" + suffix;
                        finalLocale = "English";
                    }

                    //小頭貼照片(答題頁面合照)
                    string page_url = Alsanor.Hex4.ServiceConsts.GetResourceURL() + "/HotUpdate/static/" + currentLocale;
                    page_url += "&icode=" + Pitaya.Services.PitayaService.Instance.GetInviteID();
                    // A task share names the task's picture, a picture book share the book page's file.
                    string sharePicURL = Alsanor.Hex4.ServiceConsts.GetResourceURL() + "/HotUpdate/static/task_share_images/" + (taskopenArg != null ? taskopenArg.picture : sharePicutreBookOpenArg.pictureBookFileName) + ".png";

                    //此處分享的 picture 一定要是有效的貼圖 URL，不然在 FB 會噴出 Something went wrong 的錯誤.
                    //猜測可能是 FB 會自動讀取 URL(小頭貼) 內的資訊，並自動 Scrape 網頁內的資訊如：文本．圖片等...，才導致此問題。
                    //所以就把 share picture 的 URL 指向我們 CDN 上的小頭貼，而不是 Unity 產出來的線上大 Image Server.

                    string shareQuote = Pitaya.Services.PitayaService.Instance.user_data_server_host + "/share/?share=" + sharePicURL;

                    // The finished link reads host/share/?share=<picture URL>&icode=<invite
                    // ID>&lang=<Japanese, Chinese or English>.
                    shareQuote += "&icode=" + Pitaya.Services.PitayaService.Instance.GetInviteID();
                    shareQuote += "&lang=" + finalLocale;

                    string intentDescription = Alsanor.Hex4.ServiceConsts.GetResourceURL() + "/HotUpdate/static/images/share_facebook_256256.jpg";

                    // The Uri constructor throws on a string that is not an absolute URI; the
                    // exception then leaves this method, so the queued close and TrackEvent below
                    // do not run.
                    Uri shareURI = new Uri(shareQuote);
                    Uri intentURI = new Uri(intentDescription);

                    // The link is shared with an empty title and description, and intentURI is
                    // passed as the picture. The result lambda runs later, after the platform
                    // dialog finishes.
                    Facebook.Unity.FB.ShareLink(shareURI,
                                        string.Empty,
                                        string.Empty,
                                        intentURI, result =>
                                        {
                                            // A cancelled share is reported as an error. Success
                                            // is reported whether or not a post ID comes back.
                                            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                                            {
                                                Debug.Log("FeedShare Error: " + result.Error);
                                                ShareResultCallback(SWorker.SocialWorkerResult.Error);
                                            }
                                            else if (!string.IsNullOrEmpty(result.PostId))
                                            {
                                                Debug.Log("FeedShare success PostId = " + result.PostId);
                                                ShareResultCallback(SWorker.SocialWorkerResult.Success);
                                            }
                                            else
                                            {
                                                Debug.Log("FeedShare success!");
                                                ShareResultCallback(SWorker.SocialWorkerResult.Success);
                                            }
                                        });
                }
                break;
            case ShareTarget.LINE:
                // LINE gets the message and the screenshot path and reports straight to
                // ShareResultCallback.
                SWorker.SocialWorker.PostLine(LINE_SHARE_MESSAGE, Pitaya.Services.PitayaService.ScreenshotFileName(), ShareResultCallback);
                break;
            case ShareTarget.TWITTER:
                // Reuses an existing Twitter session; without one, the user logs in first and
                // Compose runs from the login callback. The login failure handler is empty, so no
                // result popup follows a failed login.
                var session = TwitterKit.Unity.Twitter.Session;
                if (session != null)
                {
                    TwitterKit.Unity.Twitter.Compose(session,
                                                "file://" + Pitaya.Services.PitayaService.ScreenshotFileName(),
                                                TWITTER_SHARE_MESSAGE,
                                                TWITTER_SHARE_TAG,
                                                TwitterShareSuccess,
                                                TwitterShareError,
                                                TwitterShareCancel);
                }
                else
                {
                    TwitterKit.Unity.Twitter.LogIn(
                        obj =>
                        {
                            TwitterKit.Unity.Twitter.Compose(obj,
                                            "file://" + Pitaya.Services.PitayaService.ScreenshotFileName(),
                                            TWITTER_SHARE_MESSAGE,
                                            TWITTER_SHARE_TAG,
                                            TwitterShareSuccess,
                                            TwitterShareError,
                                            TwitterShareCancel);
                        },
                        delegate (TwitterKit.Unity.ApiError obj)
                        {
                        });
                }
                break;
            case ShareTarget.INSTAGRAM:
                // Instagram gets only the screenshot path, with no message text.
                SWorker.SocialWorker.PostInstagram(Pitaya.Services.PitayaService.ScreenshotFileName(), ShareResultCallback);
                break;
        }

        // The close is queued as soon as the share starts, without waiting for the platform
        // result. Results arrive later through the callbacks, which open their popup on their own.
        Loom.QueueOnMainThread(() =>
        {
            OnCloseBt();
        }, 0.1f);
        // Sends the task log for every share attempt, whatever its outcome.
        TrackEvent();
    }

    /// <summary>
    /// Adapts Twitter's success callback to the shared result handler; the tweet ID string is
    /// ignored.
    /// </summary>
    void TwitterShareSuccess(string obj)
    {
        ShareResultCallback(SWorker.SocialWorkerResult.Success);
    }

    /// <summary>
    /// Twitter API errors are reported as the same generic error as any other failure.
    /// </summary>
    void TwitterShareError(TwitterKit.Unity.ApiError obj)
    {
        ShareResultCallback(SWorker.SocialWorkerResult.Error);
    }

    /// <summary>
    /// A cancelled tweet counts as an error, as a cancelled Facebook share does.
    /// </summary>
    void TwitterShareCancel()
    {
        ShareResultCallback(SWorker.SocialWorkerResult.Error);
    }


    /// <summary>
    /// Turns a platform result into a popup whose content is a localization key. The initial key
    /// also covers any result value the switch does not list. A successful task share also grants a
    /// one-time reward.
    /// </summary>
    void ShareResultCallback(SWorker.SocialWorkerResult obj)
    {
       string result_message = "share_success_tips";

        switch (obj)
        {
            case SWorker.SocialWorkerResult.Success:
                print("Share Success");
                result_message = "share_success_tips";
                if (taskopenArg != null)
                {
                    // completeSharedPuzzleTaskIDList makes the reward one per task: the first
                    // successful share of task 12 adds the mail and stores 12, and later shares of
                    // task 12 only show the popup.
                    var isComplete = Alsanor.Hex4.ModelInstance.Instance.user.completeSharedPuzzleTaskIDList.Contains(taskopenArg.currentTaskId);
                    if (isComplete == false)
                    {
                        Alsanor.Hex4.ModelInstance.Instance.user.AddLocalMail("album_share", -1, string.Empty, string.Empty);
                        Alsanor.Hex4.ModelInstance.Instance.user.completeSharedPuzzleTaskIDList.Add(taskopenArg.currentTaskId);
                        // The save comes after both the mail and the list entry are added, so the
                        // two are stored together; the unread mail count on the map is then
                        // refreshed.
                        Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);
                        EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.RefreshUnReadMailCountInMapScreen());
                    }
                }
                break;
            case SWorker.SocialWorkerResult.Error:
                result_message = "share_error_tips";
                print("Share Error");
                break;
            case SWorker.SocialWorkerResult.NotAvailable:
                result_message = "share_not_available_tips";
                print("Share NotAvailable");
                break;
        }

        calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
        {
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common,
            content = result_message
        });
    }

    /// <summary>
    /// Each platform button sends its own analytics event name with an empty value dictionary
    /// before starting the share.
    /// </summary>
    public void FacebookBt()
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_facebook", eventValues);
        shareToTarget(ShareTarget.FACEBOOK);
    }

    public void TwitterShareBt()
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_twitter", eventValues);
        shareToTarget(ShareTarget.TWITTER);
    }

    public void InstagramShareBt()
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_instagram", eventValues);
        shareToTarget(ShareTarget.INSTAGRAM);
    }

    public void LineBt()
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_share_by_line", eventValues);
        shareToTarget(ShareTarget.LINE);
    }

	/// <summary>
	/// Logs "task_share" with the task ID as its only parameter; picture book shares send no log.
	/// </summary>
	void TrackEvent()
    {
        if (taskopenArg != null)
        {
            List<object> paramList = new List<object>();
            paramList.Add(taskopenArg.currentTaskId);
            Alsanor.Hex4.ModelInstance.Instance.pitayaService.SendLogInfo("task_share", paramList, null);
        }
	}

    void OnDestroy()
    {
        // Removes every event handler registered on this object when it is destroyed.
        gameObject.RemoveAllEvent();
    }

}
