/*
 * Three xunit tests drive account screens through the running game. Each one calls
 * Program.Start(), records the events it expects with Program.Record, acts on a view, calls
 * Host.Run(30), then checks the view, the user model and Program.NoExceptions(). The language test
 * checks which toggle is marked and what OK asks for. The switch test gives the server a social
 * account held by another player, then checks the loaded data and the IDs saved across a restart.
 * The logout test checks the platform sign and both ways of closing.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using Pitaya.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The language picker, the account switch after a social account conflict, and the logout notice.
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void LanguageViewMarksTheCurrentLanguageAndOkAsksForTheOneTurnedOn()
        {
            Program.Start();
            var view = UIManager.OpenUI<Language_UGUI>();
            Assert.Equal(new[] { "english" }, view.allToggles.Where(t => t.isOn).Select(t => t.name));

            // Recording starts after the screen has opened, so asked holds only what OK requests.
            var asked = Program.Record<GameDataEventArgs.SettingLanguageArg>();
            view.allToggles.First(t => t.name == "japanese").isOn = true;
            view.OnOkClick();
            Host.Run(30);
            Assert.Equal(SystemLanguage.Japanese, Assert.Single(asked).language);
            Assert.Null(UIManager.GetUIComponent<Language_UGUI>());

            // With the current language set to Chinese Simplified, no toggle is on. OK then
            // requests nothing, so asked still holds only the Japanese request, yet the screen
            // still closes.
            calmefen.Base.Localization.SetCurrentLanguage(SystemLanguage.ChineseSimplified);
            view = UIManager.OpenUI<Language_UGUI>();
            Assert.DoesNotContain(view.allToggles, t => t.isOn);
            view.OnOkClick();
            Host.Run(30);
            Assert.Single(asked);
            Assert.Null(UIManager.GetUIComponent<Language_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void ChangeAccountLoadsTheOtherPlayersDataTheServerHolds()
        {
            Program.Start();
            var server = PitayaService.Instance;
            var social = new SocialData { ProviderID = "google_play", SocialID = "G-1", SocialName = "Kiki" };
            var conflicts = Program.Record<GameDataEventArgs.SocialIDConflictArg>();
            // While the server holds no account for G-1, binding returns false and raises no
            // conflict.
            Assert.False(server.BindSocialAccount(social));
            Assert.Empty(conflicts);

            var other = new User { coin = 300, maxWillClearLevelID = 12 };
            // The server now maps G-1 to player-2, whose exported data has 300 coins and level 12,
            // so the next bind returns true and reports one conflict.
            server.socialAccounts["G-1"] = new KeyValuePair<string, JSONNode>("player-2", other.ExportLocal());
            Assert.True(server.BindSocialAccount(social));
            // user is read before the switch and checked after it, so the test expects the loaded
            // data to land in this same User object. Turning BGM off here means the later isBgmOn
            // check shows that the settings came from the loaded player.
            var user = ModelInstance.Instance.user;
            user.isBgmOn = false;
            // SocialAccountBindMediator_UGUI opens the switch.
            Assert.Single(conflicts);
            var view = UIManager.GetUIComponent<ChangeAccount_UGUI>();
            var logins = Program.Record<GameDataEventArgs.SocialAccountLoginArg>();
            var resolved = Program.Record<GameDataEventArgs.SocialIDResolvedConflictArg>();
            view.OnClickBtn();
            Host.Run(30);

            // Coins 300 and level 12 can only have come from player-2's exported data. An empty
            // local mail list and saveVer 1 are also expected after the load.
            Assert.Equal(300, user.coin);
            Assert.Equal(12, user.maxWillClearLevelID);
            Assert.Empty(user.localMail);
            Assert.True(user.isMergered && user.isBgmOn && user.isSeOn);
            Assert.Equal(1, user.saveVer);
            Assert.Single(logins);
            Assert.Single(resolved);
            Assert.Equal("bind_ok", Program.Popup().textContent.text);
            Assert.Null(UIManager.GetUIComponent<ChangeAccount_UGUI>());

            // Restarting with kept data checks that the switch was saved: the stored IDs name
            // player-2 and the Google Play ID, and no Game Center ID.
            Program.Start(keepData: true);
            var ids = PitayaService.Instance.GetPitayaUserIDData();
            Assert.Equal("player-2", ids.user_id);
            Assert.Equal("G-1", ids.google_play_id);
            Assert.Null(ids.game_center_id);
            Assert.Equal(300, ModelInstance.Instance.user.coin);
            Program.NoExceptions();
        }

        [Fact]
        public void LogoutViewShowsTheGooglePlaySignAndOnlyCloses()
        {
            Program.Start();
            var view = UIManager.OpenUI<Logout_UGUI>();
            Assert.True(view.googlePlay.gameObject.activeSelf);
            Assert.False(view.gameCenter.gameObject.activeSelf);
            view.OnClickBtn();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<Logout_UGUI>());

            // The back request is handled by the open logout screen: BackRequest returns true, and
            // the screen is gone once the host has run.
            UIManager.OpenUI<Logout_UGUI>();
            Assert.True(UIManager.BackRequest());
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<Logout_UGUI>());
            Program.NoExceptions();
        }
    }
}
