/*
 * Extends GameRank with league data: a finished flag, an average percentage, a deal count and
 * master points, each parsed lazily from the shared JSON on first read and cached. Numeric fields
 * use -1 as the not-loaded marker, and the boolean uses a separate flag. ToString appends the
 * average percentage to the base position and user name.
 */
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    public class LeagueRank : GameRank
    {
        #region Atributos
        private bool isFinishedLoad;
        private bool finished;
        private double avgpercentage;
        private int deals;
        private int masterPoints;
        #endregion

        #region Constructor
        public LeagueRank(int position, JObject json)
            : base(position, json)
        {
            this.avgpercentage = -1;
            this.isFinishedLoad = false;
            this.finished = false;
            this.deals = -1;
            this.masterPoints = -1;
        }
        #endregion

        #region Carga datos
        private void loadAvgPercentage(){
            // Comparing the double with -1 is exact because -1 is the value assigned in the
            // constructor; an actual average of -1 is read again each time.
            if (this.avgpercentage == -1)
            {
                // The JSON value is converted independently of the current culture.
                this.avgpercentage = (double)this.json["avgpercentage"];
            }
        }

        private void loadFinished()
        {
            if (!this.isFinishedLoad)
            {
                this.finished = bool.Parse(this.json["finished"].ToString());
                this.isFinishedLoad = true;
            }
        }

        private void loadDeals()
        {
            if (this.deals == -1)
            {
                // Like finished and avgpercentage, this has no catch, so a missing or non-integer
                // deals value throws from the getter.
                this.deals = int.Parse(this.json["deals"].ToString());
            }
        }
        
        private void loadMasterPoints()
        {
            if (this.masterPoints == -1)
            {
                try
                {
                    // The key here is user_masterpoints, not the master_points key that BlitzRank
                    // reads; on failure the value stays -1 and is retried on the next read.
                    this.masterPoints = int.Parse(this.json["user_masterpoints"].ToString());
                }
                catch
                {
                    this.masterPoints = -1;
                }
            }
        }
        #endregion

        #region Getters
        public bool Finished
        {
            get{ loadFinished(); return this.finished; }
        }

        public double AvgPercentage
        {
            get { loadAvgPercentage(); return  this.avgpercentage; }
        }

        public int Deals
        {
            get { loadDeals(); return this.deals; }
        }

        public int MasterPoints
        {
            get { loadMasterPoints(); return this.masterPoints; }
        }
        #endregion

        public override string ToString()
        {
            return string.Format(base.ToString() + "---> " + this.AvgPercentage);
        }
    }
}
