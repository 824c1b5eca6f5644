using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A model that fills itself from one config node.
    /// </summary>
    public interface IUpdateable
    {
        void Update(JSONNode data);
    }
}
