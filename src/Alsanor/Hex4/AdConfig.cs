/*
 * Holds one ad entry from JSON: its id, a times count, and a "cd" value stored as interval, which
 * defaults to 3 when absent.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class AdConfig : IAdConfig, IUpdateable
	{
		public AdConfig(){}

		public int adID { get; private set; }

		public int times { get; private set; }


		public int interval { get; private set; }

		public void Update (JSONNode data)
		{
			adID		= data.GetInt ("id", 0);
			times		= data.GetInt ("times", 0); 
			interval	= data.GetInt ("cd", 3);
		}
	}
}
