using System;
using System.Collections.Generic;

using ZentaRa.Model;

namespace ZentaRa.Bidding.ExtendedModel
{
    /// <summary>
    /// The bidding system a side plays and its option for every Preferences value. Instance is the
    /// player's own side (N/S); DefaultInstance is the robots' side (E/W). The system's name is
    /// also the folder of its rule files.
    /// </summary>
    public class BidSystemPreferences
    {
        private static BidSystemPreferences instance = null;
        private static BidSystemPreferences defaultInstance = null;

        private SystemsBidding system;
        private Dictionary<Preferences, SystemPreference> preferencesSystem;

        private BidSystemPreferences(SystemsBidding system)
        {
            System = system;
        }

        public static BidSystemPreferences Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BidSystemPreferences(SystemsBidding.BanditSystem);
                }
                return instance;
            }
        }

        public static BidSystemPreferences DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new BidSystemPreferences(SystemsBidding.BanditSystem);
                }
                return defaultInstance;
            }
        }

        /// <summary>
        /// Setting the system loads its default options, replacing any loaded before.
        /// </summary>
        public SystemsBidding System
        {
            get { return system; }
            set
            {
                SystemWithoutLoad = value;
                preferencesSystem = defaultPreferences();
            }
        }

        /// <summary>
        /// Sets the system and keeps the current options.
        /// </summary>
        public SystemsBidding SystemWithoutLoad
        {
            set { system = value; }
        }

        /// <summary>
        /// No shipped system names a secondary system, so the secondary is the system itself.
        /// </summary>
        public SystemsBidding SecondarySystem
        {
            get { return system; }
        }

        public bool HasSecondarySystem
        {
            get { return false; }
        }

        public Dictionary<Preferences, SystemPreference> PreferencesSystem
        {
            get { return preferencesSystem; }
        }

        /// <summary>
        /// The secondary system is the system itself, so there is nothing to swap.
        /// </summary>
        public void useSecondarySystem()
        {
        }

        public void returnToPrimarySystem()
        {
        }

        public SystemPreference getPreference(Preferences preference)
        {
            return preferencesSystem[preference];
        }

        public bool isActivePreference(Preferences preference, int option)
        {
            return preferencesSystem[preference].isActive(option);
        }

        /// <summary>
        /// preferenceId is a Preferences name, as the rule files write it; an unknown name throws.
        /// </summary>
        public bool isActivePreference(string preferenceId, int option)
        {
            return isActivePreference((Preferences)Enum.Parse(typeof(Preferences), preferenceId), option);
        }

        /// <summary>
        /// A convention is active when its Yes/No preference, "C" followed by its name, is at Yes.
        /// </summary>
        public bool isActiveConvention(string convention)
        {
            Preferences preference;
            return Enum.TryParse("C" + convention, out preference) && isActivePreference(preference, 0);
        }

        /// <summary>
        /// Sets the active option of each given preference, e.g. the ones stored for the user.
        /// </summary>
        public void loadPrefences(Dictionary<Preferences, int> preferences)
        {
            foreach (KeyValuePair<Preferences, int> preference in preferences)
            {
                preferencesSystem[preference.Key].Active = preference.Value;
            }
        }

        /// <summary>
        /// The same defaults for every system: a Yes/No option set to Yes, except the preferences
        /// whose options the engine reads by number.
        /// </summary>
        private static Dictionary<Preferences, SystemPreference> defaultPreferences()
        {
            Dictionary<Preferences, SystemPreference> preferences = new Dictionary<Preferences, SystemPreference>();
            foreach (Preferences preference in Enum.GetValues(typeof(Preferences)))
            {
                preferences.Add(preference, new SystemPreference(0, preference));
            }
            // 0 plain Blackwood, then the Black options.
            preferences[Preferences.CBlackwood] = new SystemPreference(0, Preferences.CBlackwood, 5);
            // 0 and 1 count the trump king as an ace, 2 allows one more king, 3 does so after a
            // five-spade or five-club bid; 4 does none of these.
            preferences[Preferences.CAcesAftX] = new SystemPreference(4, Preferences.CAcesAftX, 5);
            // 0 and 1 count the trump king as a key card; 2 does not.
            preferences[Preferences.CVoidwood] = new SystemPreference(2, Preferences.CVoidwood, 3);
            // 0 none, then the PreciseConventions options.
            preferences[Preferences.CAcesAftInter] = new SystemPreference(0, Preferences.CAcesAftInter, 5);
            // 0 counts every king, then the RomanPreferences options.
            preferences[Preferences.CGerber] = new SystemPreference(0, Preferences.CGerber, 4);
            // 0 keeps South's points, 1 lowers them by one, 2 raises them by one.
            preferences[Preferences.P1LOB] = new SystemPreference(0, Preferences.P1LOB, 3);
            return preferences;
        }
    }
}
