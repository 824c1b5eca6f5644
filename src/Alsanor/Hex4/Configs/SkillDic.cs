using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One companion skill of the "skillconfig" config.
    /// </summary>
    public interface ISkill
    {
        int id { get; }
        /// <summary>
        /// Above 0 when the skill must be aimed at a cell holding an item with hitpoints.
        /// </summary>
        int selection { get; }
    }

    /// <summary>
    /// The companion skills by id.
    /// </summary>
    public interface ISkillDic : IUpdateable
    {
        ISkill getSkillByID(int id);
    }

    public class Skill : ISkill, IUpdateable
    {
        public int id { get; private set; }

        public int selection { get; private set; }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            selection = data.GetInt("selection", 0);
        }
    }

    public class SkillDic : ISkillDic
    {
        private readonly Dictionary<int, ISkill> _skills = new Dictionary<int, ISkill>();

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public ISkill getSkillByID(int id)
        {
            ISkill skill = null;
            _skills.TryGetValue(id, out skill);
            return skill;
        }

        public void Update(JSONNode data)
        {
            _skills.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var skill = new Skill();
                skill.Update(node);
                _skills[skill.id] = skill;
            }
        }
    }
}
