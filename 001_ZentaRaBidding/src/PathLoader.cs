/*
 * Loads an XML map of bidding paths into a lookup keyed by round, then by role, then by RegexPath,
 * and answers which path applies to a bid sequence. The constructor fills the lookup once from the
 * map's child elements. getPath then walks the entries for a round and role and returns the first
 * one whose RegexPath matches, together with that entry's base system. Base systems are wrapped in
 * slashes and come from a basesystem attribute or from the default or current
 * BidSystemPreferences.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding
{
    public class PathLoader
    {
        /// <summary>
        /// RegexPath does not override equality, so keys compare by reference and entries with
        /// identical regex text stay separate.
        /// </summary>
        private Dictionary<int, Dictionary<RolePlayer, Dictionary<RegexPath, string>>> regExPath;

        public PathLoader(XElement map, bool isDefaultSystem)
        {
            this.regExPath = new Dictionary<int, Dictionary<RolePlayer, Dictionary<RegexPath, string>>>();
            this.loadRegEx(map, isDefaultSystem);
        }

		/// <summary>
		/// Each child needs round, role, regex and path attributes. When it also has preferenceID,
		/// a value attribute must be present and convert to int, or loading throws.
		/// </summary>
		private void loadRegEx(XElement map, bool isDefaultSystem)
        {
            IEnumerable<XElement> elements = map.Elements();

            foreach (XElement node in elements)
            {
                if (this.existsPreference(node.Attributes()))
                {
                    this.addRegExPath(int.Parse(node.Attribute("round").Value),
                        Utils.stringToRolePlayer(node.Attribute("role").Value),
                        node.Attribute("regex").Value,
                        this.getSystemPath(node.Attributes(), isDefaultSystem),
                        node.Attribute("path").Value,
                        node.Attribute("preferenceID").Value,
                        (int)node.Attribute("value"));
                }
                else
                {
                    this.addRegExPath(int.Parse(node.Attribute("round").Value),
                        Utils.stringToRolePlayer(node.Attribute("role").Value),
                        node.Attribute("regex").Value,
                        this.getSystemPath(node.Attributes(), isDefaultSystem),
                        node.Attribute("path").Value);
                }

            }
        }

        /// <summary>
        /// A basesystem attribute on the element wins; otherwise isDefaultSystem chooses between
        /// the default and the current preferences' System.
        /// </summary>
        private string getSystemPath(IEnumerable<XAttribute> attributesxelement, bool isDefaultSystem)
        {
            foreach (XAttribute at in attributesxelement)
            {
                if (at.Name.ToString().Equals("basesystem"))
                {
                    return ("/" + at.Value + "/");
                }
            }

            if (isDefaultSystem)
            {
                return ("/" + BidSystemPreferences.DefaultInstance.System + "/");
            }
            else
            {
                return ("/" + BidSystemPreferences.Instance.System + "/");
            }
        }

        /// <summary>
        /// baseSystem is first set to the current system when Utils.isTeam(pos, Position.E) holds,
        /// and to the default system otherwise; a match then replaces it with the entry's base
        /// system. If the round or role is absent or nothing matches, the method returns
        /// string.Empty and keeps that fallback. Among several matches, the first one the
        /// dictionary enumerates wins.
        /// </summary>
        public string getPath(int round, RolePlayer role, Position pos, string sequence, BidSystemPreferences bsp, out string baseSystem)
        {
            if (Utils.isTeam(pos, Position.E))
            {
                baseSystem = "/" + BidSystemPreferences.Instance.System + "/";
            }
            else
            {
                baseSystem = "/" + BidSystemPreferences.DefaultInstance.System + "/";
            }

            if (this.regExPath.ContainsKey(round) && this.regExPath[round].ContainsKey(role))
            {
                foreach (KeyValuePair< RegexPath, string> reg in this.regExPath[round][role])
                {
					if (reg.Key.isMatch(sequence, bsp))
					{
						baseSystem = reg.Key.BaseSystem;
						return reg.Value;
					}
				}
            }

            return string.Empty;
        }

		/// <summary>
		/// Does the same lookup as the other overload, but with the round fixed at 100 and the role
		/// fixed at Opener.
		/// </summary>
		public string getPath(string sequence, Position pos, BidSystemPreferences bsp, out string baseSystem)
		{
			if (Utils.isTeam(pos, Position.E))
			{
				baseSystem = "/" + BidSystemPreferences.Instance.System + "/";
			}
			else
			{
				baseSystem = "/" + BidSystemPreferences.DefaultInstance.System + "/";
			}

			if (this.regExPath.ContainsKey(100))
			{
				foreach (KeyValuePair<RegexPath, string> reg in this.regExPath[100][RolePlayer.Opener])
				{
					if (reg.Key.isMatch(sequence, bsp))
					{
						baseSystem = reg.Key.BaseSystem;
						return reg.Value;
					}
				}
			}

			return string.Empty;
		}

        /// <summary>
        /// Creates the round and role dictionaries on first use. A preference of "empty" tells
        /// RegexPath that no preference gate applies.
        /// </summary>
        public void addRegExPath(int round, RolePlayer role, string regex, string baseSystem, string path, string preference = "empty", int valuePreference = 0)
        {
            if (!this.regExPath.ContainsKey(round))
            {
                this.regExPath.Add(round, new Dictionary<RolePlayer, Dictionary<RegexPath, string>>());
            }

            if (!this.regExPath[round].ContainsKey(role))
            {
                this.regExPath[round].Add(role, new Dictionary<RegexPath, string>());
            }

            this.regExPath[round][role].Add(new RegexPath(regex, baseSystem, preference, valuePreference), path);
        }

        /// <summary>
        /// Returns true when any attribute is named preferenceID, which makes loadRegEx pass the
        /// preferenceID and value attributes through.
        /// </summary>
        private bool existsPreference(IEnumerable<XAttribute> attributesxelement)
        {
            foreach (XAttribute at in attributesxelement)
            {
                if (at.Name.ToString().Equals("preferenceID"))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
