using System;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The server's activity ids; the "id" of an activity entry is cast to this type.
    /// </summary>
    public enum ActivityType
    {
        EventMap_1 = 1,
        EventMap_2 = 2,
        LoginBonus = 3,
        DiscountStartItem = 4,
        DiscountLevelItem = 5,
        SaleShop = 6
    }

    /// <summary>
    /// One activity of the server's list: its id, time window, version limit, switch and extra
    /// argument.
    /// </summary>
    public interface IActivity : IUpdateable
    {
        ActivityType id { get; }
        DateTime start_time { get; }
        DateTime over_time { get; }
        string minVer { get; }
        bool usable { get; }
        string arg { get; }
    }

    /// <summary>
    /// The enabled activities and the parameters derived from those that are running.
    /// </summary>
    public partial interface IActivityConfig
    {
        bool IsOpenedActivity(ActivityType id);
        int discountStartItemNum { get; }
        int discountLevelItemNum { get; }
        int eventMap_1_Id { get; }
        int eventMap_1_startLevel { get; }
        void Update(JSONNode data);
    }
}
