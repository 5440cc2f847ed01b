/*
 * Keeps a static table of scene metadata keyed by SceneBridge, with helpers that convert between
 * scene enum, scene name, numeric index and title localization key. Each SceneData holds a name,
 * an index, a title key, an optional ordered section list whose first entry counts as the main
 * section, and top bar, title and background flags. Lookups by name or index scan the whole table,
 * while lookups by enum index the dictionary directly. resultScene separately picks the results
 * scene for each competitive game mode.
 */
using System.Collections.Generic;
using ZentaRa;
using System;

namespace FenroTor.Scenes
{
    /// <summary>
    /// Only Index and Title are public fields; the rest is read through properties. sections is
    /// null whenever hasSections is false in the table below, so the section helpers check
    /// HasSections first, except SectionToInt.
    /// </summary>
    public class SceneData
    {
        public int Index;

        string name;
        public string Title;

        bool hasSections;
        SceneSection[] sections;

        bool hasTopbar;
        bool hasTitle;
        bool hasBackground;

        public SceneData(int _index, string _name, string _title, bool _hasSections, SceneSection[] _sections,
            bool _hasTopbar, bool _hasTitle, bool _hasBg)
        {
            Index = _index;

            name = _name;
            Title = _title;
            hasSections = _hasSections;
            sections = _sections;

            hasTopbar = _hasTopbar;
            hasTitle = _hasTitle;
            hasBackground = _hasBg;
        }

        public string Name
        {
            get { return name; }
        }

        public bool HasSections
        {
            get { return hasSections; }
        }

        public bool HasTopbar
        {
            get { return hasTopbar; }
        }

        public bool HasTitle
        {
            get { return hasTitle; }
        }

        public bool HasBackground
        {
            get { return hasBackground; }
        }

        public bool IsMainSection(SceneSection _section)
        {
            // A scene without sections has no main section, so the null array is never read here.
            if (!HasSections)
                return false;
            else
                return sections[0] == _section;
        }

        public SceneSection GetMainSection()
        {
			if (HasSections)
				Debug.Log(sections[0].ToString());
            // Falls back to SceneSection.None when there are no sections; for 01_main this gives
            // Home.
            return HasSections ? sections[0] : SceneSection.None;
        }

        public int SectionToInt(SceneSection _section)
        {
            // Linear search for the section's position, e.g. Login in 01_main gives 1, and an
            // unlisted section gives -1. Unlike the methods above it does not check HasSections,
            // so a scene without sections throws here.
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] == _section)
                    return i;
            }

            return -1;
        }
    }


    public class Scenes
    {
        #region Database

        /// <summary>
        /// Master table of scenes. Keys, names and indices are all distinct here, and the name and
        /// index scans below return the first match they find. Entries without sections pass null
        /// for the array.
        /// </summary>
        static public Dictionary<SceneBridge, SceneData> SceneData = new Dictionary<SceneBridge, SceneData>()
        {
            {SceneBridge.Splash, new SceneData(0, "00_splash", String.Empty, false, null, false, false, false)},
            {SceneBridge.Main, new SceneData(1, "01_main", String.Empty, true, new[] {SceneSection.Home, SceneSection.Login, SceneSection.Register, SceneSection.Practise}, true, false, false)},
            {SceneBridge.Home, new SceneData(2, "02_home", String.Empty, true, new[] {SceneSection.Home, SceneSection.Play, SceneSection.Practise}, true, false, false)},
            {SceneBridge.Credits, new SceneData(3, "03_credits", "credits", false, null, true, false, false)},
            {SceneBridge.TopBandits, new SceneData(4, "04_topBandits", "topbandit", false, null, true, true, true)},
            {SceneBridge.Lessons, new SceneData(5, "05_lessons", "lessons", true, new[] {SceneSection.Teachers, SceneSection.Lessons}, true, true, true)},
            {SceneBridge.Learning, new SceneData(6, "06_learning", String.Empty, false, null, true, false, false)},
            {SceneBridge.MiniResults, new SceneData(7, "07_miniResults", "home.Mini", false, null, true, true, true)},
            {SceneBridge.MasterResults, new SceneData(8, "08_masterResults", "home.Master", false, null, true, true, true)},
            {SceneBridge.MasterLobby, new SceneData(9, "09_masterLobby", String.Empty, false, null, true, false, false)},
            {SceneBridge.LeagueResults, new SceneData(10, "10_leagueResults", "home.League", false, null, true, true, true)},
            {SceneBridge.BlitzResults, new SceneData(11, "11_blitzResults", "home.Blitz", false, null, true, true, true)},
            {SceneBridge.Notifications, new SceneData(12, "12_notifications", "notifications.topBar.title", false, null, true, true, true)},
            {SceneBridge.Profile, new SceneData(13, "13_profile", "profile.Edit", false, null, true, true, true)},
            {SceneBridge.SystemSettings, new SceneData(14, "14_systemSettings", "system", false, null, true, true, true)},
            {SceneBridge.Social, new SceneData(15, "15_social", "topbar.Social", false, null, true, true, true)},
            {SceneBridge.Players, new SceneData(16, "16_players", "profile.Me.Players", false, null, true, true, true)},
            {SceneBridge.Purchase, new SceneData(17, "17_purchase", "topbar.Purchase", false, null, true, true, true)},
            {SceneBridge.Bidding, new SceneData(18, "bidding", String.Empty, false, null, true, false, false)},
            {SceneBridge.Cardplay, new SceneData(19, "cardPlay", String.Empty, false, null, true, false, false)}
        };

        /// <summary>
        /// Maps each competitive game mode to the scene that shows its results; a mode not listed,
        /// such as duel, has no entry, and indexing with it throws KeyNotFoundException.
        /// </summary>
        static public Dictionary<Definitions.gamesMode, SceneBridge> resultScene = new Dictionary
            <Definitions.gamesMode, SceneBridge>
        {
            {Definitions.gamesMode.mini, SceneBridge.MiniResults},
            {Definitions.gamesMode.master, SceneBridge.MasterResults},
            {Definitions.gamesMode.league, SceneBridge.LeagueResults},
            {Definitions.gamesMode.blitz, SceneBridge.BlitzResults}
        };

        #endregion

        #region Access

        public static string SceneNameToLocalizationTag(string _sceneName)
        {
            // Compares scene names exactly and returns the Title of the first match, which may be
            // String.Empty, or "0" when no scene has that name. Example: "05_lessons" gives
            // "lessons".
            foreach (KeyValuePair<SceneBridge, SceneData> s in SceneData)
            {
                if (s.Value.Name == _sceneName)
                {
                    return s.Value.Title;
                }
            }
            return "0";
        }

        public static SceneBridge SceneNameToEnum(string _sceneName)
        {
            // Same scan as above but returns the key, e.g. "bidding" gives SceneBridge.Bidding;
            // unknown names give SceneBridge.None.
            foreach (KeyValuePair<SceneBridge, SceneData> s in SceneData)
            {
                if (s.Value.Name == _sceneName)
                {
                    return s.Key;
                }
            }
            return SceneBridge.None;
        }

        public static string SceneEnumToName(SceneBridge _scene)
        {
            // Direct dictionary lookup, so any scene missing from the table, SceneBridge.None
            // included, throws KeyNotFoundException.
            return SceneData[_scene].Name;
        }

        public static SceneBridge IndexToScene(int _index)
        {
            // An exception raised during the scan is rethrown with the index in its message and
            // the original as inner exception. An index with no entry is not an error: 5 gives
            // Lessons and 42 gives None.
            try
            {
                foreach (KeyValuePair<SceneBridge, SceneData> s in SceneData)
                {
                    if (s.Value.Index == _index)
                    {
                        return s.Key;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("No scene found with index : " + _index, e);
            }
            return SceneBridge.None;
        }

        public static int SceneToIndex(SceneBridge _scene)
        {
            // Splash is answered without a lookup; the table holds 0 for it as well, so both
            // routes agree.
            if (_scene == SceneBridge.Splash)
                return 0;

            if (SceneData.ContainsKey(_scene))
                return SceneData[_scene].Index;

            throw new Exception("No index found for scene : " + _scene);
        }

        #endregion
    }
}
