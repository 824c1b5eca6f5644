namespace UIEventArgs
{
    /// <summary>
    /// Asks whether a finished album's share earns a reward; the task mediator raises it again with isGetReward filled in.
    /// </summary>
    public class ShareTaskArg : calmefen.Base.BaseEventArg { public int taskId; public bool isGetReward; }
}
