// The in-level tutorial's events.
namespace TutorialEventArgs
{
    public class InnerPropTutorialArg : calmefen.Base.BaseEventArg { }
    public class ForceGotoNextGameTutorialStepArg : calmefen.Base.BaseEventArg { }
    /// <summary>
    /// A negative id asks for the first step of the HUD's tutorial not yet done.
    /// </summary>
    public class CheckGameUITutorialArg : calmefen.Base.BaseEventArg { public int tutorialID = -1; }
}
