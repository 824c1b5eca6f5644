using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// General facts of the config, from the "general" config.
    /// </summary>
    public interface IGeneral : IUpdateable
    {
        int configVersion { get; }
    }

    /// <summary>
    /// The bosses and spawning sets of the "game" config.
    /// </summary>
    public interface IGameConfig
    {
        List<BossData> bosses { get; }
        BossData GetBoss(string name);
        GameConfig.SpawingSet GetSpawiningSet(string name);
        List<string> availableSpawningSets { get; }
        void Update(JSONNode data);
    }
}
