/*
 * Keeps the avatar items of a JSON "content" list keyed by id, and answers lookups against an
 * avatar's slots and a list of owned item ids. Update replaces the whole set, while the query
 * methods only read it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class AvatarItemDic : IAvatarItemDic, IUpdateable
    {
        private Dictionary<int, IAvatarItem> _avatarItems = new Dictionary<int, IAvatarItem>();
        public IDictionary<int, IAvatarItem> avatarItems
        {
            get { return _avatarItems; }
        }
        public IAvatarItem GetAvatarItemByID(int itemID)
        {
            // Throws KeyNotFoundException for an id that the last Update did not load.
            return avatarItems[itemID];
        }

        public List<IAvatarItem> GetAvatarGotItems(IList<int> gotItemsID)
        {
            List<IAvatarItem> ret = new List<IAvatarItem>();
            // A null list gives an empty result, and ids with no loaded item are skipped rather
            // than throwing.
            for (int i = 0; null != gotItemsID && i < gotItemsID.Count; ++i)
            {
                if (avatarItems.ContainsKey(gotItemsID[i]))
                {
                    ret.Add(GetAvatarItemByID(gotItemsID[i]));
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns one pair per avatar slot, in slot order, pairing the item with whether its id is
        /// in gotItemsID. A null avatar gives null, and a null or empty gotItemsID marks every slot
        /// false. For example, slots [4, 7] with owned [7] give (item 4, false) and (item 7, true).
        /// A slot id with no loaded item throws through GetAvatarItemByID.
        /// </summary>
        public List<KeyValuePair<IAvatarItem, bool>> GetAvatarItemState(ICharacterInfo avatar, IList<int> gotItemsID)
        {
            if (null == avatar)
            {
                return null;
            }
            var slotIDs = avatar.getItemsID();
            List<KeyValuePair<IAvatarItem, bool>> retItems = new List<KeyValuePair<IAvatarItem, bool>>();
            for (int j = 0; j < slotIDs.Count; ++j)
            {
                int itemID = slotIDs[j];
                IAvatarItem item = GetAvatarItemByID(itemID);
                KeyValuePair<IAvatarItem, bool> kv;
                if (null == gotItemsID || gotItemsID.Count == 0)
                {
                    kv = new KeyValuePair<IAvatarItem, bool>(item, false);
                }
                else
                {
                    if (gotItemsID.Contains(itemID))
                    {
                        kv = new KeyValuePair<IAvatarItem, bool>(item, true);
                    }
                    else
                    {
                        kv = new KeyValuePair<IAvatarItem, bool>(item, false);
                    }
                }
                retItems.Add(kv);
            }
            return retItems;
        }


        #region IUpdateable implementation

        public void Update(JSONNode data)
        {
            avatarItems.Clear();

            var itemsJSON = data.GetCollection("content", null);
            foreach (var itemJSON in itemsJSON)
            {
                IAvatarItem item = new AvatarItem();
                item.Update(itemJSON);
                // A repeated id keeps the last entry.
                avatarItems[item.id] = item;
            }

        }
        #endregion

        public enum SKILL_TYPE
        {
            NONE = 0,
            ACTIVE = 1,
            NEGATIVE = 2,

        }
    }
}
