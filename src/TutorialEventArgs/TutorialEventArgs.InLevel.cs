namespace TutorialEventArgs
{
    /// <summary>
    /// A level tutorial's step points at the HUD's button.
    /// </summary>
    public class ShowHudHighlightArg : calmefen.Base.BaseEventArg { }
    /// <summary>
    /// A level tutorial moves on to its next step.
    /// </summary>
    public class DoTutorialStepArg : calmefen.Base.BaseEventArg { }
    /// <summary>
    /// The tutorial's avatar step: the avatar view is to be opened.
    /// </summary>
    public class AvatarViewTutorial : calmefen.Base.BaseEventArg { }
}
