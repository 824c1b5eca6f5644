using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One character of the "characterinfo" config and the avatar item in each of its slots.
    /// </summary>
    public interface ICharacterInfo
    {
        IList<int> getItemsID();
    }

    /// <summary>
    /// The characters, in config order.
    /// </summary>
    public interface ICharacterInfoList : IUpdateable
    {
    }

    public class CharacterInfo : ICharacterInfo, IUpdateable
    {
        private readonly List<int> _items = new List<int>();

        public int id { get; private set; }

        /// <summary>
        /// The avatar_item ids of the slots, in slot order.
        /// </summary>
        public IList<int> getItemsID()
        {
            return _items;
        }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            _items.Clear();
            foreach (var item in data.GetCollection("items", new JSONArray()))
            {
                _items.Add(item.AsInt);
            }
        }
    }

    public class CharacterInfoList : ICharacterInfoList
    {
        private readonly List<ICharacterInfo> _characters = new List<ICharacterInfo>();

        public void Update(JSONNode data)
        {
            _characters.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var character = new CharacterInfo();
                character.Update(node);
                _characters.Add(character);
            }
        }
    }
}
