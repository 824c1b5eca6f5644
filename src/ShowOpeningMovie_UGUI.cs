/*
 * Plays the opening video and closes itself when the video ends or is skipped. Opening raises the
 * target frame rate to 60; after 1 s it binds the clip and render texture and starts the music,
 * and the end-of-video handler is attached 1 s after that. Both exits restore the saved frame rate
 * and detach the handler. On a first open the natural end crossfades to world-map music and starts
 * the game; otherwise the music stops.
 */
using calmefen.Base;
using calmefen;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UIControllers;
using UnityEngine.Video;
using Alsanor.Hex4;

public class ShowOpeningMovie_UGUI : MonoBehaviour
{
    public VideoPlayer videoTarget;
    public RawImage    videoImage;
    public GameObject  clickBtn;
    public GameObject  skip;
    public GameObject  normalImage;
    private int        oldFrameRate = 60;
    private bool       isFirst      = true;

    public void OnUIOpen(BaseEventArg arg)
    {
        // A wrong arg type makes movieArg null, and reading isFirstOpen then throws.
        UIEventArgs.OpeningMovieViewArg movieArg = arg as UIEventArgs.OpeningMovieViewArg;
        isFirst = movieArg.isFirstOpen;
        ForIphoneX();
        ForIpad();

        normalImage.SetActive(false);
        skip.SetActive(false);
        // The click button is shown only on a later viewing, not on the first.
        clickBtn.SetActive(!isFirst);
        // The previous frame rate is saved so that both exit paths can restore it.
        oldFrameRate = Application.targetFrameRate;
        Application.targetFrameRate = 60;
        VideoClip clip = ResourcesEx.LoadResourcesOrLocal("Kikirara/Video/opening.mp4") as VideoClip;
        RenderTexture texture = ResourcesEx.LoadResourcesOrLocal("Kikirara/Video/video_texture") as RenderTexture;
        InvokeS.Run(()=> 
        {
            videoImage.texture = texture;
            videoTarget.clip = clip;
            normalImage.SetActive(true);
            PlayMovie();
        }, 1f);
    }

    public void OnUIClose(BaseEventArg arg)
    {
        Resources.UnloadAsset(videoTarget.clip);
        Resources.UnloadAsset(videoImage.texture);
    }

    private void PlayMovie()
    {
        if (ModelInstance.Instance.audioService.cucurrentBgm != MusicStreamId.Story)
        {
            ModelInstance.Instance.audioService.Crossfade(MusicStreamId.Story);
        }
        else
        {
            ModelInstance.Instance.audioService.GoonPlayMusic();
        }
        InvokeS.Run(() =>
        {
            videoTarget.loopPointReached += OnLoopPointReached;
        }, 1f);
    }

    private void OnLoopPointReached(VideoPlayer source)
    {
        // The end callback's work is queued to the main thread before it touches views, audio and
        // the frame rate.
        Loom.QueueOnMainThread(() =>
        {
            videoTarget.loopPointReached -= OnLoopPointReached;
            Application.targetFrameRate = oldFrameRate;
            UIManager.CloseUI<ShowOpeningMovie_UGUI>();
            if (isFirst)
            {
                ModelInstance.Instance.audioService.Crossfade(MusicStreamId.WorldMap);
                this.InvokeEvent(new UIEventArgs.StartGameArg());
            }
            else
            {
                ModelInstance.Instance.audioService.StopMusic();
            }
        });
    }

    public void showSkipBtn()
    {
        skip.SetActive(true);
    }

    public void CloseOP()
    {
        ModelInstance.Instance.audioService.StopMusic();
        InvokeS.Run(() =>
        {
            videoTarget.loopPointReached -= OnLoopPointReached;
            Application.targetFrameRate = oldFrameRate;
            UIManager.CloseUI<ShowOpeningMovie_UGUI>();
        }, 0.5f);
    }

    private void ForIphoneX()
    {
        // Integer division: 2436/1125 gives 2 and passes the test, while 1920/1080 gives 1 and
        // does not.
        if (Screen.height / Screen.width >= 2f)
        {
            skip.GetComponent<RectTransform>().anchoredPosition = new Vector3(460f, 1092, 0f);
        }
    }

    private void ForIpad()
    {
        // Float ratio: 2048 by 1536 gives 1.33, which is within 1.4. This runs after ForIphoneX,
        // and the two ranges cannot both match.
        if ((1.0f * Screen.height) / (Screen.width) <= 1.4f)
        {
            skip.GetComponent<RectTransform>().anchoredPosition = new Vector3(630f, 892, 0f);
        }
    }
}
