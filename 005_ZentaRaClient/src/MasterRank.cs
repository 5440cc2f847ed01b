using System;
using System.Linq;
using ZentaRa.Model;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    /// <summary>
    /// Rankgame for master games
    /// </summary>
    public class MasterRank : GameRank
    {
        /// <summary>
        /// Master points of the user
        /// </summary>
        private int masterPoints;

        /// <summary>
        /// Special rankgame for master games
        /// </summary>
        /// <param name="position"></param>
        /// <param name="json"></param>
        public MasterRank(int position, JObject json)
            : base(position, json)
        {
            // -1 means "not loaded"; the json field comes from GameRank and is read only when
            // MasterPoints is first used.
            masterPoints = -1;
        }



        /// <summary>
        /// Load the master points from the user in master ladder
        /// </summary>
        private void loadMasterPoints()
        {
            if (masterPoints == -1)
            {
                try
                {
                    // A missing or non-numeric value keeps -1, so the parse is tried again on each
                    // access.
                    masterPoints = int.Parse( json["master_points"].ToString() );
                }
                catch
                {
                    masterPoints = -1;
                }
            }
        }



        /// <summary>
        /// Returns -1 when the reply has no usable master_points value.
        /// </summary>
        public int MasterPoints
        {
            get
            {
                loadMasterPoints();
                return masterPoints;
            }
        }

        public override string ToString()
        {
            // The text is built by concatenation first and then used as the format string, so
            // braces in the base text would make String.Format throw.
            return String.Format(base.ToString() + "---> " + MasterPoints);
        }
    }
}
