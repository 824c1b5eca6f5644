namespace TutorialEventArgs
{
    /// <summary>
    /// The tutorial's album step: a task item is to be clicked.
    /// </summary>
    public class TaskViewTutorial : calmefen.Base.BaseEventArg
    {
    }
}
