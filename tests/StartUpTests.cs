/*
 * Checks the start-up order, the save file, the server's copy of the player and the popups shown
 * at start. Tests that watch start-up call Program.Start with zero frames, then register recorders
 * or change Application.version, and only then run START_FRAMES, because Record only collects
 * events raised after it. Save tests dispatch SaveUserSignal and restart with keepData, so a new
 * user object is read from the same folder. Server data is written into PitayaService.Instance as
 * if another device had saved it.
 */
using System.IO;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Pitaya.Services;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// Start-up, the player's save, and the start-up popups.
    /// </summary>
    public class StartUpTests
    {
        [Fact]
        public void StartGoesFromSplashThroughLoadingToTheHomeScreen()
        {
            // Zero frames, so the recorders below exist before the splash and loading run.
            Program.Start(frames: 0);
            var homes = Program.Record<UIEventArgs.ShowHomeArg>();
            var starts = Program.Record<UIEventArgs.StartGameArg>();
            Host.Run(Program.START_FRAMES);

            Assert.Single(homes);
            Assert.Empty(starts); // a new player first gets the terms (OpeningTests)
            // The loading handler object stays in the scene while the loading view itself is
            // closed.
            Assert.NotNull(GameObject.FindGameObjectWithTag("LoadingHandler"));
            Assert.True(Program.Get<IConfigService>().isCompleted());
            Assert.Equal(1, Program.Get<IGeneral>().configVersion);
            // The injected IUser is the same object as ModelInstance's user.
            Assert.Same(Program.Get<IUser>(), ModelInstance.Instance.user);
            Assert.Null(UIManager.GetUIComponent<LoadingView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void NewPlayerGetsEnergyNameAndWelcomeMailsOnlyOnce()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            Assert.Equal(5, user.energy);
            Assert.Equal(calmefen.Base.Localization.GetText("kikirara_name"), user.userName);
            // Guards against the name being the key itself, which would let the equality above
            // pass untranslated.
            Assert.NotEqual("kikirara_name", user.userName);
            Assert.Equal(new[] { "welcome_mail", "welcome_gift_mail" }, user.localMail);

            Program.Get<SaveUserSignal>().Dispatch(true);
            Program.Start(keepData: true);
            // After a save and a restart there are still two mails, so the welcome mails are not
            // added again.
            Assert.Equal(2, ModelInstance.Instance.user.localMail.Count);
        }

        [Fact]
        public void SavedUserIsReadBackOnTheNextStart()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            user.coin = 77;
            user.levelScores.Add(1500);
            Program.Get<SaveUserSignal>().Dispatch(true);

            Program.Start(keepData: true);
            // NotSame proves the values below were read back into a new object, not kept from the
            // old one.
            Assert.NotSame(user, ModelInstance.Instance.user);
            Assert.Equal(77, ModelInstance.Instance.user.coin);
            Assert.Equal(new[] { 1500 }, ModelInstance.Instance.user.levelScores);
            // The one saved score comes back with one star entry of 0.
            Assert.Equal(new[] { 0 }, ModelInstance.Instance.user.levelStars);
        }

        [Fact]
        public void UnreadableSaveIsLoggedAndStartGoesOn()
        {
            Program.Start();
            // The save is replaced with text that isn't valid JSON; start must still reach the
            // home screen and give a new player's 5 hearts.
            File.WriteAllText(UserDataService.FilePath, "{ not json");

            Program.Start(keepData: true, frames: 0);
            var homes = Program.Record<UIEventArgs.ShowHomeArg>();
            Host.Run(Program.START_FRAMES);
            Assert.Single(homes);
            Assert.Equal(5, ModelInstance.Instance.user.energy);
        }

        [Fact]
        public void RefreshUserMergesServerDataOnlyWhenTheServerHoldsSome()
        {
            Program.Start();
            var user = ModelInstance.Instance.user;
            var answer = new ReturnValue<bool>();
            Program.Get<RefreshUserSignal>().Dispatch(answer);
            // With nothing on the server the refresh answers false.
            Assert.False(answer.value);

            // Another device saves a user with 40 coins; ReadFromPlayer fetches it, and the
            // refresh then answers true and puts 40 into the same user object.
            PitayaService.Instance.SaveFromOtherDevice(new User { coin = 40 }.ExportLocal());
            ModelInstance.Instance.pitayaService.ReadFromPlayer();
            Program.Get<RefreshUserSignal>().Dispatch(answer);
            Assert.True(answer.value);
            Assert.Equal(40, user.coin);
        }

        [Fact]
        public void SavedSoundSwitchesAreAppliedAtStart()
        {
            Program.Start();
            ModelInstance.Instance.user.isBgmOn = false;
            Program.Get<SaveUserSignal>().Dispatch(true);
            // The save also writes is_bgm_on to PlayerPrefs as 0; 1 is only the default when the
            // key is missing.
            Assert.Equal(0, PlayerPrefs.GetInt("is_bgm_on", 1));

            Program.Start(keepData: true);
            var audio = GameEntry.GetComponentInstance<AudioManager>(false);
            Assert.False(audio.OpenMusic);
            Assert.True(audio.OpenSoundEffect);
        }

        [Fact]
        public void OldVersionGetsTheUpdatePopupWhoseOkOpensTheUpdateUrl()
        {
            Program.Start(frames: 0);
            // The version is set after Start but before any frame, so the version check during
            // start-up sees the old version.
            Application.version = "0.9.0";
            Host.Run(Program.START_FRAMES);

            var popup = Program.Popup();
            Assert.Equal(calmefen.Base.Localization.GetText("need_update_package"), popup.textContent.text);
            // Invoking the button's onClick runs its listeners as a tap would: the update URL is
            // opened and the popup closes.
            popup.buttonConfirm.onClick.Invoke();
            Assert.Equal(ModelInstance.Instance.settings.updateURL, Application.lastOpenedURL);
            Assert.Null(Program.Popup());
        }

        [Fact]
        public void CurrentVersionGetsNoUpdatePopupAndRedirectOpensTheStore()
        {
            Program.Start();
            Assert.Null(Program.Popup());

            // The redirect signal opens the Play Store URL from the settings.
            Program.Get<RedirectToUpdateSiteSignal>().Dispatch();
            Assert.Equal(ModelInstance.Instance.settings.urlPlayStore, Application.lastOpenedURL);
        }
    }
}
