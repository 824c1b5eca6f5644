/*
 * Reads the configVersion integer from JSON, and the property can be set only inside this class.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
  public class General : IGeneral, IUpdateable
  {
    public int configVersion { get; private set;}

    public void Update(JSONNode data)
    {
      configVersion = data.GetInt("configVersion");
    }

  }
}
