using UnityEngine;
using calmefen;
using calmefen.Base;

/// <summary>
/// The loading screen shown while the Main scene starts; when start-up shows the home screen it
/// closes, and the game starts after the terms and the opening movie a new player gets.
/// </summary>
public class LoadingView_UGUI : MonoBehaviour
{
    public void OnUIInit(BaseEventArg arg)
    {
        EventManagerExtensionsClass.AddEvent<UIEventArgs.ShowHomeArg>(this, OnShowHome, true);
    }

    private void OnShowHome(object sender, BaseEventArg arg)
    {
        Log.Info("INIT : SHOW HOME");
        UIManager.CloseUI<LoadingView_UGUI>();
        this.InvokeEvent(new GameDataEventArgs.InitialSyncDataEndArg());
        if (Alsanor.Hex4.ModelInstance.Instance.user.isShowTerms)
        {
            EventManagerExtensionsClass.AddEvent<UIEventArgs.TermsViewCloseArg>(this, OnTermsClose, true);
            UIManager.OpenUI<GameTermsView_UGUI>();
            return;
        }
        OnTermsClose(sender, arg);
    }

    /// <summary>
    /// A first visit plays the opening movie, whose end starts the game; otherwise the game starts at once, with the
    /// map's music as after the movie.
    /// </summary>
    private void OnTermsClose(object sender, BaseEventArg arg)
    {
        if (Alsanor.Hex4.ModelInstance.Instance.user.isFirstVisit)
        {
            UIManager.OpenUI<ShowOpeningMovie_UGUI>(new UIEventArgs.OpeningMovieViewArg { isFirstOpen = true });
            return;
        }
        Alsanor.Hex4.ModelInstance.Instance.audioService.Crossfade(Alsanor.Hex4.MusicStreamId.WorldMap);
        this.InvokeEvent(new UIEventArgs.StartGameArg());
    }

    public void OnUIClose(BaseEventArg arg)
    {
        EventManagerExtensionsClass.RemoveAllEvent(this);
    }
}
