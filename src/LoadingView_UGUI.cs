using UnityEngine;
using calmefen;
using calmefen.Base;

/// <summary>
/// The loading screen shown while the Main scene starts; when start-up shows the home screen it
/// closes and the game starts.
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
        this.InvokeEvent(new UIEventArgs.StartGameArg());
    }

    public void OnUIClose(BaseEventArg arg)
    {
        EventManagerExtensionsClass.RemoveAllEvent(this);
    }
}
