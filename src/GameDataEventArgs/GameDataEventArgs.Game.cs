namespace GameDataEventArgs
{
    /// <summary>
    /// Extra moves bought on the continue view.
    /// </summary>
    public class BuyGameStepArg : calmefen.Base.BaseEventArg
    {
        public int buyStepCount;
        public int buyStepDiamondCost;
    }

    public class LevelFirstScore : calmefen.Base.BaseEventArg { }

    /// <summary>
    /// The start items chosen for a level that was left go back.
    /// </summary>
    public class ReturnAllProp : calmefen.Base.BaseEventArg { }
}
