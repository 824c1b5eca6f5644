/*
 * Adds the second event map's id and starting level to the activity config, alongside those of the
 * first event map.
 */
namespace Alsanor.Hex4
{
    public partial interface IActivityConfig
    {
        int eventMap_2_Id { get; }
        int eventMap_2_startLevel { get; }
    }
}
