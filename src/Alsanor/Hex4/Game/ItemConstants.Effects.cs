using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public static partial class ItemConstants
    {
        /// <summary>
        /// The Spine effect prefab each prop effect plays.
        /// </summary>
        public static readonly Dictionary<ITEM_EFFECT_ID, string> ItemEffectPrefabMap = new Dictionary<ITEM_EFFECT_ID, string>();

        /// <summary>
        /// The effect of each start item, by its icon (the item config's "item_icon").
        /// </summary>
        public static readonly Dictionary<string, ITEM_EFFECT_ID> ItemImageFlyAniamtionMap = new Dictionary<string, ITEM_EFFECT_ID> {
            { "item_1", ITEM_EFFECT_ID.AddScore },
            { "item_2", ITEM_EFFECT_ID.AddStep },
            { "item_3", ITEM_EFFECT_ID.ChargeSkill },
            { "item_4", ITEM_EFFECT_ID.RandomBomb },
        };

        static ItemConstants()
        {
            foreach (ITEM_EFFECT_ID id in System.Enum.GetValues(typeof(ITEM_EFFECT_ID))) {
                ItemEffectPrefabMap[id] = "Kikirara/ItemEffect/item_effect_" + id;
            }
        }
    }
}
