/*
 * Startup command for the app. It initialises IAP products, stamps the ticker start time with
 * epoch time, and shows the update screen when config enforces an update. It also subscribes a
 * ticker's Update to the tick service's per-frame event. For a user with no level scores, it fills
 * a default name if needed and seeds local mails from settings. timeTicker and timerTicker are two
 * separate injected ITimeTicker properties: one gets startTime and the other gets the frame hook.
 */
using UnityEngine;
using System;
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class InitApp : Command
    {
        [Inject]
        public ITimeTicker timeTicker { get; set; }

        [Inject]//每帧调用
        public ITickService tickService { get; set; }

        [Inject]
        public Alsanor.Strange.Mediators.MediateViewSignal mediateView { get; set; }

        [Inject]
        public InitManagedViewsSignal initManagedViews { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]//配置
        public IConfigService configs { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public ITimeTicker timerTicker { get; set; }

        public override void Execute()
        {
            Kikilala.IAPService.Instance.InitProducts();

            // Set before the frame hook below is attached.
            timeTicker.startTime = Alsanor.ThreadSafe.Time.EpochTime();

            if(Alsanor.Environment.EditorLoader.isActive) {
                OnEdit();
            } else {
            }

            if (configs.enforceUpdate)
            {
                managedViewEvent.Dispatch("!ShowUpdate");
            }

            // Each Execute adds one more subscription, so this command should run once for the
            // lifetime of the tick service.
            tickService.onFrameUpdate += timerTicker.Update;

            string customerUserId = "";
            if(!string.IsNullOrEmpty(customerUserId)) {
                AppsFlyer.setCustomerUserID(customerUserId);
            }
            if(string.IsNullOrEmpty(user.userName)) {
                user.userName = calmefen.Base.Localization.GetTextFormat("kikirara_name");
            }

            // No level scores is treated as a new user, and only then are starter mails added.
            if (user.levelScores.Count == 0)
            {
                List<string> newMailKeyList = settings.newUserLocalMails;
                for (int i = 0; i < newMailKeyList.Count; i++)
                {
                    string mailKey = newMailKeyList[i];
                    // A key is skipped if it is empty, already present in localMail, or already
                    // listed in newUserGotLocalMails.
                    if (!string.IsNullOrEmpty(mailKey) && !IsContainLocalMail (mailKey) && !user.newUserGotLocalMails.Contains(mailKey))
                    { 
                        user.AddLocalMail (mailKey);
                    }
                }
            }
        }

        /// <summary>
        /// Matches by substring, so key "m1" is also found inside an entry "m10". A null localMail
        /// returns false.
        /// </summary>
        bool IsContainLocalMail(string key)
        {
            if (user.localMail != null)
            {
                foreach (var iter in user.localMail)
                {
                    if (iter.Contains(key))
                        return true;
                }
            }
            return false;
        }
        void OnEdit()
        {
        }
    }
}
