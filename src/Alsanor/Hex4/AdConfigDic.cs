/*
 * Keeps the ad entries of a JSON "content" list keyed by ad id, and each Update rebuilds them.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class AdConfigDic : IAdConfigDic, IUpdateable
	{
		private Dictionary<int, AdConfig> _dic = new Dictionary<int, AdConfig>();

		public AdConfigDic()
		{
		}

		public Dictionary<int, AdConfig> dic 
		{
			get{ return _dic; }
		}

		public IAdConfig GetAdConfig(int adID)
		{
			// Throws KeyNotFoundException for an id that the last Update did not load.
			return dic [adID];
		}

		public void Update (JSONNode data)
		{
			dic.Clear ();


			var adsD = data.GetCollection ("content", null);

			foreach(var checkD in adsD)
			{
				AdConfig ad = new AdConfig ();
				ad.Update (checkD);
				// Assigning through the indexer means a repeated id keeps the last entry instead
				// of throwing.
				dic [ad.adID] = ad;
			}
			
		}

		/// <summary>
		/// True as soon as any entry has times above 0, and an empty dictionary gives false.
		/// </summary>
		public bool IsAdOn(){
			foreach (var key in dic.Keys) {
                AdConfig adConfig = dic[key];
                if (adConfig.times > 0)
                {
                    return true;
                }
			}
			return false;
		}
	}
}
