/*
 * Pairs a bid-sequence regular expression with a base system and an optional preference gate, and
 * tests a sequence against the pattern only when the gate is open.
 */
using System.Text.RegularExpressions;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding
{
    public class RegexPath
    {
        private string preference;
        private int valuePreference;
        private string baseSystem;
        private string regex;

        public RegexPath(string regex, string baseSystem, string preference = "empty", int valuePreference = 0)
        {
            this.baseSystem = baseSystem;
            this.regex = regex;
            this.preference = preference;
            this.valuePreference = valuePreference;
        }

        public string BaseSystem
        {
            get
            {
                return this.baseSystem;
            }
        }

        /// <summary>
        /// The preference string "empty" means there is no gate. Otherwise the pattern is tried
        /// only when bsp reports that preference as active with valuePreference, and the method
        /// returns false if not. A new Regex is built on each call, and IsMatch finds the pattern
        /// anywhere in the sequence unless the pattern is anchored.
        /// </summary>
        public bool isMatch(string sequence, BidSystemPreferences bsp)
        {
            if (this.preference.Equals("empty"))
            {
                Regex re = new Regex(this.regex);
                return re.IsMatch(sequence);
            }
            else
            {
                if (bsp.isActivePreference(this.preference, this.valuePreference))
                {
                    Regex re = new Regex(this.regex);
                    return re.IsMatch(sequence);
                }
            }

            return false;
        }
    }
}
