/*
 * Drives the move from the intro into the main game. On the start-game event it updates the user's
 * login-day state, saves, reads player data and opens the map screens. It then decides whether the
 * login-bonus view appears, either at once or after an auto-opened notice closes, grants
 * first-entry items, and removes the intro and the loading screen. JugeLoginDays must run before
 * the bonus checks because it sets isNewDay and may reset currentLoginBonus. A separate one-shot
 * handler opens the global animation and input views when the initial data sync ends.
 */
using calmefen;
using System;
using calmefen.Base;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class GameInitMediator : IMediator_UGUI
    {
        [Inject]
        public IUser _user { get; set; }

        [Inject]
        public SaveUserSignal saveSingle { get; set; }

        public GameInitMediator()
        {
            
        }
        public void OnRegister()
        {
            this.AddEvent<UIEventArgs.StartGameArg>(OnStartGameCallBack);
            this.AddEvent<GameDataEventArgs.InitialSyncDataEndArg>(OnInitialSyncDataEndCallBack);
        }

        public void OnRemove()
        {
            this.RemoveAllEvent();

            if (null != UIManager.GetUIComponent<GlobalAnimationView_UGUI>())
            {
                UIManager.CloseUI<GlobalAnimationView_UGUI>();
            }
        }

        public void OnStartGameCallBack(object sender, BaseEventArg arg)
        {
            IUser userService = ModelInstance.Instance.user;
            SaveUserSignal saveUserSerivce = ModelInstance.Instance.saveUser;
            IActivityConfig activityConfig = ModelInstance.Instance.acitivtyConfigService;

            // Set before JugeLoginDays and the save below, so the saved user no longer counts as a
            // first visit.
            userService.isFirstVisit = false;
            // Must precede the bonus checks: it decides isNewDay and, on the first bonus, resets
            // currentLoginBonus to 0, which the check further down looks for.
            JugeLoginDays();
            saveUserSerivce.Dispatch(true);
            ModelInstance.Instance.pitayaService.ReadFromPlayer();

            UIManager.OpenUI<MapScreenView_UGUI>();
            UIManager.OpenUI<MapScreenTopView_UGUI>();
            UIManager.OpenUI<UITutorialView_UGUI>();

            // if player has from notice
            if(ModelInstance.Instance.pitayaService.matchNoticePopUp!=null&&ModelInstance.Instance.pitayaService.matchNoticePopUp.Count>0)
            {
                // The same value is handed to LockUI and to QueueOnMainThread below, tying the
                // input lock to the delayed opening of the notice.
                float waitLoginBonusTime = 1.0f;
                // Read now: the starter items below clear the flag before the notice closes.
                bool isFirstEnterGame = _user.isFirstEnterGame;
                BlockInput.Instance.LockUI(waitLoginBonusTime);
                Loom.QueueOnMainThread(() => {

                    UIManager.OpenUI<NoticeDetailView_UGUI>(new UIViewArgs.OpenNoticePopUpViewArg()
                    {
                        currentNoticeID = ModelInstance.Instance.pitayaService.matchNoticePopUp[0],
                        autoPopUp = true,
                        onCloseAction = () => {
                            // The close callback repeats the new-day bonus test of the else branch
                            // and adds the first-entry test, so a user entering for the first time
                            // gets no bonus view from here.
                            if (_user.isNewDay&& activityConfig.IsOpenedActivity(ActivityType.LoginBonus) && !isFirstEnterGame && _user.GetMaxClearedMainLevel() >= ModelInstance.Instance.settings.loginBonusUnlockLevel)
                            {
                                // A bonus counter above 7 is clamped to 7 instead of opening the
                                // view; for example 9 becomes 7 and the view stays shut this time.
                                if(_user.currentLoginBonus>7)
                                {
                                    _user.currentLoginBonus = 7;
                                }
                                else
                                {
                                    UIManager.OpenUI<LoginBonusView_UGUI>();
                                }
                                
                            }
                        }
                    });

                }, waitLoginBonusTime);
            }
            else if(_user.isNewDay && activityConfig.IsOpenedActivity(ActivityType.LoginBonus) && _user.GetMaxClearedMainLevel() >= ModelInstance.Instance.settings.loginBonusUnlockLevel)
            {
                if (_user.currentLoginBonus > 7)
                {
                    _user.currentLoginBonus = 7;
                }
                else
                {
                    UIManager.OpenUI<LoginBonusView_UGUI>();
                }
            }
            // Independent of isNewDay: a counter of 0, as set by JugeLoginDays on the first bonus,
            // opens the view whenever the activity is open and the unlock level is reached.
            if (_user.currentLoginBonus == 0 && activityConfig.IsOpenedActivity(ActivityType.LoginBonus) && _user.GetMaxClearedMainLevel() >= ModelInstance.Instance.settings.loginBonusUnlockLevel)
            {
                UIManager.OpenUI<LoginBonusView_UGUI>();
            }
            CheckPlayerFirstEnterGameProps();
            
            UIManager.CloseUI<IntroView_UGUI>();

            // The loading object is found by tag, hidden and destroyed at once; both lookups are
            // null-checked so a start without a loading screen still proceeds.
            UnityEngine.GameObject gameObject = UnityEngine.GameObject.FindGameObjectWithTag("LoadingHandler");
            if (null != gameObject)
            {
                LoadingHandler loadingHandler = gameObject.GetComponent<LoadingHandler>();
                if (null != loadingHandler) loadingHandler.HideLoading();
                UnityEngine.GameObject.DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// Unsubscribes itself after the first sync end, so the global views are opened once per
        /// registration.
        /// </summary>
        public void OnInitialSyncDataEndCallBack(object sender, BaseEventArg arg)
        {
            UIManager.OpenUI<GlobalAnimationView_UGUI>();
            UIManager.OpenUI<GlobalGameInput_UGUI>();
            EventManager.RemoveEvent<GameDataEventArgs.InitialSyncDataEndArg>(this, OnInitialSyncDataEndCallBack);
        }

        private void JugeLoginDays()
        {

            // Same recorded day and not the first bonus: isNewDay goes false and the method
            // returns early, skipping the counters and achievement events. Otherwise isNewDay is
            // set true only when the login-bonus activity is open; when it is closed the earlier
            // value is left as it was.
            if (_user.upLoginDay == _user.GetCurLoginDay() && !_user.isFirstLoginBonus)
            {
                _user.isNewDay = false;
                return;
            }
            else
            {
                if(ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity(ActivityType.LoginBonus))
                {
                    if (_user.isFirstLoginBonus)
                    {
                        _user.currentLoginBonus = 0;
                    }
                    _user.isNewDay = true;
                }
                
            }

            // An empty record means no earlier login, so today is stored and counted in both the
            // total and the streak.
            if (string.IsNullOrEmpty(_user.upLoginDay))
            {
                _user.upLoginDay = _user.GetCurLoginDay();
                UnityEngine.Debug.Log(_user.upLoginDay);
                _user.totalLoginDay++;
                _user.seriesLoginDay += 1;
            }
            else
            {
                if (_user.upLoginDay != _user.GetCurLoginDay())
                {
                    // A gap of one day extends the streak and any other gap restarts it at 1; for
                    // example a streak of 4 becomes 5 after a one-day gap and 1 after a three-day
                    // gap.
                    if (IsContinue(_user.upLoginDay, _user.GetCurLoginDay()))
                    {
                        _user.seriesLoginDay += 1;
                    }
                    else
                    {
                        _user.seriesLoginDay =1;
                    }
                    _user.upLoginDay = _user.GetCurLoginDay();
                    _user.totalLoginDay++;
                }
            }

            // check user achievement
            this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Login, _user.totalLoginDay, true));
            this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
            
        }

        /// <summary>
        /// DateTime.Parse throws if either string is not a readable date; TimeSpan.Days counts
        /// whole days, so a 36-hour difference also gives 1.
        /// </summary>
        private bool IsContinue(string upDay_, string curDay_)
        {
            DateTime up_day = DateTime.Parse(upDay_);
            DateTime cur_day = DateTime.Parse(curDay_);
            TimeSpan ts = cur_day - up_day;
            return ts.Days == 1;
        }

        private void CheckPlayerFirstEnterGameProps()
        {
            IUser userService = ModelInstance.Instance.user;
            if(!userService.isFirstEnterGame)
            {
                return;
                
            }
            // Adds one of every configured item ID; the reverse loop order does not change the
            // result. The flag is then cleared and saved so the grant runs once.
            List<int> props = ModelInstance.Instance.itemConfig.GetAllItemID();
            for (int i = props.Count - 1; i >= 0; i--)
            {
                userService.AddItemNum(props[i], 1);
            }

            userService.isFirstEnterGame = false;
            ModelInstance.Instance.saveUser.Dispatch(false);
        }
    }
}
