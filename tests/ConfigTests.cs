/*
 * Most tests call Program.Start so the config models are filled from the shipped data, then ask
 * the models through Program.Get and cast to the concrete types where needed. One test stops
 * before the start-up frames, puts its own activity list on the PitayaService, and then lets the
 * frames run so the activity config reads it. Another checks that the refresh signal resets the
 * login bonus. The dice test fills a DiceBuffDic by hand, with no start at all. The audio test
 * plays, pauses and releases clips through AudioManager and receives a PlayEnd callback on a small
 * MonoBehaviour.
 */
using System.Linq;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using Pitaya.Services;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The config models, as start-up fills them from the shipped data, and the audio manager.
    /// </summary>
    public class ConfigTests
    {
        [Fact]
        public void ConfigModelsAnswerFromTheShippedData()
        {
            Program.Start();
            // The cast to GameConfig reaches GetBoss and availableSpawningSets; an unknown boss
            // name gives null.
            var game = (GameConfig)Program.Get<IGameConfig>();
            Assert.Equal(10, game.GetBoss("Fish Boss").hitpoints);
            Assert.Null(game.GetBoss("nobody"));
            Assert.Contains("basic", game.availableSpawningSets);

            var custom = Program.Get<ICustomLevelDic>().GetItemByLevel(1);
            Assert.Equal(1, custom.energy);
            Assert.Equal(4, custom.GetStartItems().Count);

            var ads = (AdConfigDic)Program.Get<IAdConfigDic>();
            Assert.True(ads.IsAdOn());
            Assert.Equal(3, ads.GetAdConfig(2).interval);

            var avatars = (AvatarItemDic)Program.Get<IAvatarItemDic>();
            var character = new CharacterInfo();
            // The character carries item ids 101 and 102; GetAvatarItemState pairs each one with
            // whether it is in the given array, so only 102 maps to true, in the character's
            // order.
            character.Update(JSON.Deserialize("{\"id\":1,\"items\":[101,102]}"));
            var slots = avatars.GetAvatarItemState(character, new[] { 102 });
            Assert.Equal(new[] { false, true }, slots.Select(s => s.Value));
            Assert.Equal(102, slots[1].Key.id);
        }

        [Fact]
        public void ActivitiesComeFromTheServerListAndResetTheLoginBonusWhenItsWindowChanges()
        {
            // Zero start frames let the test find the service and set its list before start-up
            // reads it; the loop steps one frame at a time until the service exists.
            Program.Start(frames: 0);
            PitayaService server;
            while ((server = Object.FindObjectOfType<PitayaService>()) == null) {
                Hex4.Example.Host.Run(1);
            }
            // Entries: id 1 in its window with an extra of three numbers spaced unevenly, id 2
            // with a window already over, id 4 disabled with no times, and id 3 in its window with
            // no extra.
            server.activityArray = JSON.Deserialize("[" +
                "{\"id\":1,\"start_time\":\"2000-01-01\",\"end_time\":\"2999-01-01\",\"enabled\":true,\"extra\":\"7, 1001 ,1003\"}," +
                "{\"id\":2,\"start_time\":\"2000-01-01\",\"end_time\":\"2001-01-01\",\"enabled\":true,\"extra\":\"8,1,3\"}," +
                "{\"id\":4,\"enabled\":false}," +
                "{\"id\":3,\"start_time\":\"2000-01-01\",\"end_time\":\"2999-01-01\",\"enabled\":true}]");
            Hex4.Example.Host.Run(Program.START_FRAMES);

            var activities = (ActivityConfig)ModelInstance.Instance.acitivtyConfigService;
            Assert.True(activities.IsOpenedActivity(ActivityType.EventMap_1));
            Assert.True(activities.IsOpenedActivity(ActivityType.EventMap_2));
            Assert.False(activities.IsOpenedActivity(ActivityType.DiscountStartItem));
            // The first entry's extra is split into the event map id 7 and the start level 1001,
            // with the stray spaces causing no harm.
            Assert.Equal(7, activities.eventMap_1_Id);
            Assert.Equal(1001, activities.eventMap_1_startLevel);
            Assert.Equal(0, activities.eventMap_2_Id);

            var user = ModelInstance.Instance.user;
            Assert.False(string.IsNullOrEmpty(user.lastLoginBonusStartTime));
            user.currentLoginBonus = 4;
            // A start time unlike the current window makes the refresh treat the window as
            // changed, clearing the bonus count to 0 and the start time to empty.
            user.lastLoginBonusStartTime = "an older window";
            Program.Get<RefreshFromConfigSignal>().Dispatch();
            Assert.Equal(0, user.currentLoginBonus);
            Assert.Equal(string.Empty, user.lastLoginBonusStartTime);
        }

        [Fact]
        public void DiceBuffPicksFollowTheRunningWeights()
        {
            var dice = new DiceBuffDic();
            dice.Update(JSON.Deserialize("{\"content\":[{\"buff_id\":1,\"weight\":30},{\"buff_id\":2,\"weight\":70}]}"));
            // Weights 30 and 70 make a running total of 100: a roll of 30 still falls in buff 1,
            // 31 falls in buff 2, and 101, past the total, gives buff 1 again.
            Assert.Equal(1, dice.GetDiceBuff(30).item_id);
            Assert.Equal(2, dice.GetDiceBuff(31).item_id);
            Assert.Equal(1, dice.GetDiceBuff(101).item_id);
            // A silver bonus roll draws from every buff its total counts, rare type 0 too.
            dice.UpdateBonus(JSON.Deserialize("{\"content\":[{\"buff_id\":1,\"weight\":0,\"rare_type\":1},{\"buff_id\":2,\"weight\":10}]}"));
            // Buff 1 has weight 0 in the bonus table, so buff 2 is the only one with weight and is
            // picked with all three flags false.
            Assert.Equal(2, dice.GetRandomBonusBuff(false, false, false).item_id);
        }

        [Fact]
        public void AudioManagerPlaysPausesCallsBackAndReleasesFinishedSources()
        {
            Program.Start();
            var source = AudioManager.PlayAudio("SE/ClickIcon", false, 1f, true);
            Assert.True(source.isPlaying);
            var listener = new GameObject("listener").AddComponent<EndListener>();
            // The PlayEnd callback is tied to the clip name and calls OnEnd on the listener by
            // name, passing "done".
            AudioManager.AddCallBack(AudioManager.CallBackEvent.PlayEnd, "SE/ClickIcon", listener, "OnEnd", "done");

            var music = AudioManager.PlayAudio("BGM/WorldMap", true);
            AudioManager.PauseAudio("BGM/WorldMap");
            Assert.False(music.isPlaying);

            // Two frames let the short clip end: the callback fires, the clip is released so
            // GetAudioclip gives null, and the source no longer carries the clip's name.
            Hex4.Example.Host.Run(2);
            Assert.Equal("done", listener.ended);
            Assert.Null(AudioManager.GetAudioclip("SE/ClickIcon"));
            Assert.NotEqual("SE/ClickIcon", source.name);

            listener.ended = null;
            // The same clip is played twice and another by its full path; the PlayEnd callback was
            // for the first clip only, so it does not fire again.
            AudioManager.PlayAudio("SE/PageTurning", false, 1f, true);
            AudioManager.PlayAudio("SE/PageTurning", false, 1f, true);
            Assert.True(AudioManager.PlayAudio("Assets/Resources/Hit").isPlaying);
            Hex4.Example.Host.Run(2);
            Assert.Null(listener.ended);
            Assert.Null(AudioManager.GetAudioclip("SE/PageTurning"));
            Assert.DoesNotContain("missing Audio Component", Program.log.ToString());
            // After RemoveAllAudios and a frame, music played again is found playing, so removal
            // leaves the manager still usable.
            AudioManager.RemoveAllAudios();
            Hex4.Example.Host.Run(1);
            AudioManager.PlayAudio("BGM/WorldMap", true);
            Hex4.Example.Host.Run(2);
            Assert.NotNull(AudioManager.GetPlayingAudio("BGM/WorldMap"));
        }

        /// <summary>
        /// Receives the PlayEnd callback by method name and keeps the value it was passed.
        /// </summary>
        private class EndListener : MonoBehaviour
        {
            public string ended;

            public void OnEnd(string value)
            {
                ended = value;
            }
        }
    }
}
