/*
 * Xunit tests for the opening sequence and the screen capture. A new player's start goes through
 * the terms view, then the opening movie, then the StartGameArg that opens the map, checked step
 * by step with Host.Run. A returning player's saved flags skip both the terms and the movie.
 * Program.Start with frames 0 lets a test record StartGameArg before the start frames run.
 */
using System.IO;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// A new player's start (terms, then the opening movie, then the game), a returning player's start, and the
    /// picture capture.
    /// </summary>
    public class OpeningTests
    {
        [Fact]
        public void NewPlayerAcceptsTheTermsAndWatchesTheMovieBeforeTheGameStarts()
        {
            Program.Start(frames: 0);
            var starts = Program.Record<UIEventArgs.StartGameArg>();
            Host.Run(Program.START_FRAMES);
            // The intro's atlas, as the loading scene holds it: its texture is unloaded when the game starts.
            var texture = Resources.Load<Texture2D>("title_atlas");
            var material = Resources.Load<Material>("title_atlas");
            material.mainTexture = texture;
            GameObject.FindGameObjectWithTag("LoadingHandler").GetComponent<LoadingHandler>().loadingAnimation.skeletonDataAsset =
                new Spine.Unity.SkeletonDataAsset { atlasAssets = new[] { new Spine.Unity.AtlasAsset { materials = new[] { material } } } };
            var terms = UIManager.GetUIComponent<GameTermsView_UGUI>();
            // The terms text is the Android terms file from the build output, shown from the top
            // (scrollbar value 1).
            Assert.Equal(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Kikirara/Txt/terms_android.txt")), terms.terms_text.text);
            Assert.Equal(1f, terms.scrollView.verticalScrollbar.value);
            // OK stays disabled until the toggle is ticked and OnPopUpMask runs.
            Assert.False(terms.okBtn.interactable);
            Assert.Empty(starts);

            terms.toggle.isOn = true;
            terms.OnPopUpMask();
            Assert.True(terms.okBtn.interactable);
            // The rate is set to 30 so the test can see the movie raise it to 60 and the game set
            // 30 again.
            Application.targetFrameRate = 30;
            terms.OnClickOk();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<GameTermsView_UGUI>());
            Assert.False(ModelInstance.Instance.user.isShowTerms);
            var movie = UIManager.GetUIComponent<ShowOpeningMovie_UGUI>();
            // On the first open the skip button is hidden.
            Assert.False(movie.clickBtn.activeSelf);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Empty(starts);

            // Five seconds at 60 frames outlast the 3 s clip; after that the movie closes and
            // StartGameArg fires once.
            Host.Run(60 * 5);
            Assert.Equal(3.0, movie.videoTarget.clip.length);
            Assert.Null(UIManager.GetUIComponent<ShowOpeningMovie_UGUI>());
            Assert.Single(starts);
            // A new load returns a different texture object, which shows that the held one was
            // unloaded.
            Assert.NotSame(texture, Resources.Load<Texture2D>("title_atlas"));
            Assert.NotNull(UIManager.GetUIComponent<MapScreenView_UGUI>());
            Assert.Equal(MusicStreamId.WorldMap, ModelInstance.Instance.audioService.cucurrentBgm);
            Assert.Equal(30, Application.targetFrameRate);
            Program.NoExceptions();
            Program.NoErrors();
        }

        [Fact]
        public void ReturningPlayerStartsAtOnceAndTermsClosedWithoutOkAreShownAgain()
        {
            Program.Start();
            // Closing the terms without OK opens no movie, and the next keepData start shows the
            // terms again.
            UIManager.GetUIComponent<GameTermsView_UGUI>().OnClickCloseBt();
            Host.Run(30);
            Assert.Null(UIManager.GetUIComponent<GameTermsView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<ShowOpeningMovie_UGUI>());

            Program.Start(keepData: true);
            Assert.NotNull(UIManager.GetUIComponent<GameTermsView_UGUI>());
            var user = ModelInstance.Instance.user;
            user.isShowTerms = false;
            user.isFirstVisit = false;
            // The flags are saved so the following start skips both the terms and the movie.
            Program.Get<SaveUserSignal>().Dispatch(true);

            Program.Start(keepData: true, frames: 0);
            var starts = Program.Record<UIEventArgs.StartGameArg>();
            Host.Run(Program.START_FRAMES);
            Assert.Single(starts);
            Assert.Null(UIManager.GetUIComponent<GameTermsView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<ShowOpeningMovie_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void ReplayedMovieEndsWithoutStartingTheGame()
        {
            Program.Start();
            var starts = Program.Record<UIEventArgs.StartGameArg>();
            // With isFirstOpen false, the skip button shows and the end of the movie starts no
            // game.
            var movie = UIManager.OpenUI<ShowOpeningMovie_UGUI>(new UIEventArgs.OpeningMovieViewArg { isFirstOpen = false });
            Assert.True(movie.clickBtn.activeSelf);
            Host.Run(60 * 5);
            Assert.Null(UIManager.GetUIComponent<ShowOpeningMovie_UGUI>());
            Assert.Empty(starts);
            Program.NoExceptions();
        }

        [Fact]
        public void PictureCameraSavesTheScreenAsPngAndCallsBack()
        {
            Program.Start();
            var camera = new GameObject("camera").AddComponent<PictrueCamera>();
            bool done = false;
            camera.SetAction(() => done = true);
            camera.CamramPicture();
            Host.Run(1);

            Assert.True(done);
            // The capture writes exactly one screen_1080x1920_ PNG file in persistentDataPath.
            var png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(Application.persistentDataPath, "screen_1080x1920_*.png")));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            // In a PNG, bytes 16 to 24 are the IHDR width and height, big-endian: 0x0438 is 1080
            // and 0x0780 is 1920.
            Assert.Equal(new byte[] { 0, 0, 4, 56, 0, 0, 7, 128 }, png[16..24]);
            Program.NoExceptions();
        }
    }
}
