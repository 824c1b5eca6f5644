/*
 * Holds one activity entry read from JSON. Update copies the id, the start and end times, a
 * minimum version, an enabled flag and a free-form extra string into the properties, and
 * ActivityConfig builds one Activity per entry and reads these properties back.
 */
using System;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Activity : IActivity, IUpdateable
	{
		public Activity()
		{
		}

		public string arg{get;set;}
        public ActivityType id{get;set;}
        public DateTime start_time{get;set;}
        public DateTime over_time{get;set;}
        public string minVer { get; set; }
		public bool usable{get;set;}

		public void Update (JSONNode data)
		{
			id	= (ActivityType)data.GetInt("id", 0);
			string time = data.GetString("start_time",null);

			// When a time key is absent, the property keeps its previous value. DateTime.Parse
			// throws on a string it cannot read, and the JSON key "end_time" fills over_time.
			if(time != null)
			{	
                start_time = DateTime.Parse (time);
			}

			time = data.GetString("end_time",null);

			if(time != null)
			{				
                over_time = DateTime.Parse (time);
            }
            minVer = data.GetString("version", null);
			usable = data.GetBoolean("enabled",false);
			arg = data.GetString("extra",null);
		}
	}
}
