/*
 * Holds one avatar item read from JSON: its id, up to three skill ids, a skill type, display names
 * and an animation value. Update also gathers the three skill ids into a buff list in order, and
 * GetAvatarID derives a number from the icon name.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4
{
    public class AvatarItem : IAvatarItem, IUpdateable
    {
        public AvatarItem()
        {
        }
        #region IAvatarItem implementation


        public int id { get; set; }

        public int skill_type { get; set; }

        public int skill_id { get; set; }

        public int skill_id_2 { get; set; }

        public int skill_id_3 { get; set; }

        public string attach_name { get; set; }

        public string item_name { get; set; }

        public string icon_name { get; set; }

        public string item_des { get; set; }

        public string item_des_key { get; set; }

        public int anim { get; set; }

        private List<int> buffList = new List<int>();
        #endregion

        #region IUpdateable implementation

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            skill_id = data.GetInt("skill_id", 0);
            skill_id_2 = data.GetInt("skill_id_2", 0);
            skill_id_3 = data.GetInt("skill_id_3", 0);
            skill_type = data.GetInt("skill_type", 0);
            attach_name = data.GetString("attach_name", null);
            item_name = data.GetString("item_name", null);
            icon_name = data.GetString("icon_name", null);
            // The JSON "item_des" value goes into item_des_key, and item_des itself is not set
            // here.
            item_des_key = data.GetString("item_des", null);
            anim = data.GetInt("anim", 0);
            // Clearing first keeps the list at exactly three entries across repeated Updates, and
            // absent skill ids appear as 0.
            buffList.Clear();
            buffList.Add(skill_id);
            buffList.Add(skill_id_2);
            buffList.Add(skill_id_3);
        }
        #endregion
        public int GetAvatarID()
        {
            // Takes the text before the first underscore, so icon_name "12_hat" gives 12.
            // int.Parse throws when that part is not a number, and a null icon_name throws as
            // well.
            string[] parts = icon_name.Split('_');
            return int.Parse(parts[0]);
        }

        public int GetAvatarType()
        {
            return 0;
        }
        public List<int> GetBuffList()
        {
            // Returns the internal list itself, so the next Update clears and refills the list a
            // caller holds.
            return buffList;
        }
    }
}
