/*
 * Keeps the enabled activities from a JSON list, keyed by their type, and derives event-map
 * settings and login-bonus state from them. Update rebuilds the dictionary, then CheckActivity
 * resets the derived values and scans each activity whose time window contains the current time
 * and whose version check passes. GetActivity and IsOpenedActivity only read the dictionary, and
 * the derived properties reflect the time of the last Update, not the time of the query.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class ActivityConfig : IActivityConfig,IUpdateable
	{
        Dictionary<ActivityType,IActivity> _activitys = new Dictionary<ActivityType, IActivity>();
        public int discountStartItemNum { get; private set; }
        public int discountLevelItemNum { get; private set; }

        public int eventMap_1_Id { get; private set; }
        public int eventMap_1_startLevel { get; private set; }
        public int eventMap_1_endLevel { get; private set; }

        public int eventMap_2_Id { get; private set; }
        public int eventMap_2_startLevel { get; private set; }
        public int eventMap_2_endLevel { get; private set; }

        /// <summary>
        /// Logs an error and returns null when no enabled activity has this id.
        /// </summary>
        public IActivity GetActivity (ActivityType id){
			IActivity ret = null;
			_activitys.TryGetValue (id, out ret);

			if(ret == null){
				calmefen.Log.Error ("ActivityConfig GetActivity error: not found activity by id=" + id);
			}
			return ret;
		}

        /// <summary>
        /// True for any enabled activity in the last loaded list, whether or not the current time
        /// lies in its window or its version check passes.
        /// </summary>
        public bool IsOpenedActivity(ActivityType id){
            return _activitys.ContainsKey(id);
        }

        public void Update (JSONNode data)
		{
            // A null payload keeps the activities and derived values from the previous Update.
            if (data == null)
            {
                return;
            }

			_activitys.Clear ();

			var activitysD = data.AsCollection (null);

			foreach (var checkD in activitysD)
			{
				IActivity activity = new Activity ();
				activity.Update (checkD);
				// Only entries whose "enabled" flag is true are stored, and Add throws if two
				// enabled entries share an id.
				if(activity.usable)
				{
					_activitys.Add (activity.id, activity);
				}
			}

            CheckActivity();
		}

        void InitParameters()
        {
            discountStartItemNum = 0;
            discountLevelItemNum = 0;
            eventMap_1_Id = 0;
            eventMap_2_Id = 0;
        }

        void CheckActivity(){
            // Resetting first means an event map whose activity has ended or is absent reports id
            // 0 after this scan.
            InitParameters();
            DateTime time = GlobalUtility.TimeNow;
            foreach(var checkActivity in _activitys.Values)
            {
                // The window is inclusive: an activity counts when start_time <= now <= over_time.
                if (checkActivity.start_time > time || checkActivity.over_time < time)
                {
                    continue;
                }

                if(GlobalGameFunction.IsApplicationVersionLessThan(checkActivity.minVer))
                {
                    continue;
                }

                switch(checkActivity.id)
                {
                    case ActivityType.EventMap_1:
                        // The extra string holds id, start level and end level separated by
                        // commas, so "3,10,40" gives id 3, start level 10 and end level 40.
                        var eventMap1 = checkActivity.arg.Split(',');
                        eventMap_1_Id = eventMap1[0].ToInt(0,true);
                        eventMap_1_startLevel = eventMap1[1].ToInt(0,true);
                        eventMap_1_endLevel = eventMap1[2].ToInt(0,true);
                        break;
                    case ActivityType.EventMap_2:
                        var eventMap2 = checkActivity.arg.Split(',');
                        eventMap_2_Id = eventMap2[0].ToInt(0,true);
                        eventMap_2_startLevel = eventMap2[1].ToInt(0,true);
                        eventMap_2_endLevel = eventMap2[2].ToInt(0,true);
                        break;
                    case ActivityType.LoginBonus:
                        var userData = ModelInstance.Instance.user;
                        // The stored bounds are compared as DateTime.ToString text. Empty stored
                        // bounds are first filled from this activity, so a first run never resets.
                        // When the window changes, for example a later start_time, the strings
                        // differ: currentLoginBonus becomes 0 and both strings are cleared, and
                        // the next CheckActivity records the new window.
                        if(string.IsNullOrEmpty(userData.lastLoginBonusStartTime))
                        {
                            userData.lastLoginBonusStartTime = checkActivity.start_time.ToString();
                        }
                        if(string.IsNullOrEmpty(userData.lastLoginBonusEndTime))
                        {
                            userData.lastLoginBonusEndTime = checkActivity.over_time.ToString();
                        }
                        if(userData.lastLoginBonusStartTime != checkActivity.start_time.ToString() ||
                            userData.lastLoginBonusEndTime != checkActivity.over_time.ToString())
                        {
                            userData.currentLoginBonus = 0;
                            userData.lastLoginBonusStartTime = string.Empty;
                            userData.lastLoginBonusEndTime = string.Empty;
                        }
                        break;
                }
            }
        }
	}
}
