namespace Alsanor.Hex4
{
    /// <summary>
    /// How often one ad may be shown: times per day and the interval between two.
    /// </summary>
    public interface IAdConfig
    {
        int adID { get; }
        int times { get; }
        int interval { get; }
    }

    /// <summary>
    /// The ad configs from the "ad" config, by id.
    /// </summary>
    public interface IAdConfigDic : IUpdateable
    {
        IAdConfig GetAdConfig(int adID);
        bool IsAdOn();
    }
}
