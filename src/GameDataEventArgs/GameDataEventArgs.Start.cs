namespace GameDataEventArgs
{
    /// <summary>
    /// The level's start items are done with: they count as used boosts and are forgotten.
    /// </summary>
    public class ClearPropData : calmefen.Base.BaseEventArg { }
}
