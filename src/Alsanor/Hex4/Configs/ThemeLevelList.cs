using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One map theme of the "themeconfig" config: its name and background, the map pages it
    /// spans, its level range and the stars it offers.
    /// </summary>
    public interface IThemeLevel
    {
        int themeID { get; }
        string themeName { get; }
        string themeBg { get; }
        /// <summary>
        /// The ids of the map pages in this theme, from 1, in order.
        /// </summary>
        List<int> maps { get; }
        int startLevel { get; }
        int endLevel { get; }
        int requireStars { get; }
    }

    /// <summary>
    /// The map themes, in config order.
    /// </summary>
    public interface IThemeLevelList : IUpdateable
    {
        List<IThemeLevel> themeLevels { get; }
        IThemeLevel getThemeByID(int themeID);
        IThemeLevel GetThemeByLevelID(int levelID);
        IThemeLevel getThemeByLevel(int levelID);
        IThemeLevel GetThemeByMapID(int mapID);
        int GetMaxMapIDInAllTheme();
    }

    public class ThemeLevel : IThemeLevel, IUpdateable
    {
        private readonly List<int> _maps = new List<int>();

        public int themeID { get; private set; }

        public string themeName { get; private set; }

        public string themeBg { get; private set; }

        public List<int> maps
        {
            get { return _maps; }
        }

        public int startLevel { get; private set; }

        public int endLevel { get; private set; }

        public int requireStars { get; private set; }

        public void Update(JSONNode data)
        {
            themeID = data.GetInt("themeID", 0);
            themeName = data.GetString("themeName", null);
            themeBg = data.GetString("themeBg", null);
            startLevel = data.GetInt("startLevel", 0);
            endLevel = data.GetInt("endLevel", 0);
            requireStars = data.GetInt("requireStars", 0);
            _maps.Clear();
            foreach (var map in data.GetCollection("maps", new JSONArray()))
            {
                _maps.Add(map.AsInt);
            }
        }
    }

    public class ThemeLevelList : IThemeLevelList
    {
        private readonly List<IThemeLevel> _themeLevels = new List<IThemeLevel>();

        public List<IThemeLevel> themeLevels
        {
            get { return _themeLevels; }
        }

        /// <summary>
        /// Null when no theme has that id.
        /// </summary>
        public IThemeLevel getThemeByID(int themeID)
        {
            foreach (var theme in _themeLevels)
            {
                if (theme.themeID == themeID)
                {
                    return theme;
                }
            }
            return null;
        }

        /// <summary>
        /// The first theme that ends at or after the level, so the first theme for no level yet (0);
        /// null past the last theme.
        /// </summary>
        public IThemeLevel GetThemeByLevelID(int levelID)
        {
            foreach (var theme in _themeLevels)
            {
                if (levelID <= theme.endLevel)
                {
                    return theme;
                }
            }
            return null;
        }

        /// <summary>
        /// The theme a level is played in: a level past every theme (an event level) is played in the last one.
        /// </summary>
        public IThemeLevel getThemeByLevel(int levelID)
        {
            return GetThemeByLevelID(levelID) ?? _themeLevels[_themeLevels.Count - 1];
        }

        /// <summary>
        /// The first theme that holds the map page; null when none does.
        /// </summary>
        public IThemeLevel GetThemeByMapID(int mapID)
        {
            foreach (var theme in _themeLevels)
            {
                if (theme.maps.Contains(mapID))
                {
                    return theme;
                }
            }
            return null;
        }

        /// <summary>
        /// The highest map page id of all themes, or 0 with none.
        /// </summary>
        public int GetMaxMapIDInAllTheme()
        {
            int max = 0;
            foreach (var theme in _themeLevels)
            {
                foreach (var map in theme.maps)
                {
                    if (map > max)
                    {
                        max = map;
                    }
                }
            }
            return max;
        }

        public void Update(JSONNode data)
        {
            _themeLevels.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var theme = new ThemeLevel();
                theme.Update(node);
                _themeLevels.Add(theme);
            }
        }
    }
}
