/*
 * Extends GameRank with a blitz score and master points, each parsed lazily from the shared JSON
 * on first read and cached in a field where -1 means not yet loaded. ToString appends the score to
 * the base position and user name.
 */
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    public class BlitzRank : GameRank
    {
        #region Atributos
        private int score;
        private int masterPoints;
        #endregion

        #region Constructor
        public BlitzRank(int position, JObject json)
            : base(position, json)
        {
            // -1 marks both fields as not loaded, so a real value of -1, or a master_points value
            // that fails to parse, is read again on every access.
            this.score = -1;
            this.masterPoints = -1;
        }
        #endregion

        #region Carga datos
        private void loadScore()
        {
            if (this.score == -1)
            {
                // There is no catch here, so a missing or non-integer score throws from the Score
                // getter.
                this.score = int.Parse(this.json["score"].ToString());
            }
        }

        private void loadMasterPoints()
        {
            if (this.masterPoints == -1)
            {
                try
                {
                    this.masterPoints = int.Parse(this.json["master_points"].ToString());
                }
                catch
                {
                    this.masterPoints = -1;
                }
            }
        }
        #endregion

        #region Getters
        public int Score
        {
            get { loadScore(); return this.score; }
        }

        public int MasterPoints
        {
            get { loadMasterPoints(); return this.masterPoints; }
        }
        #endregion

        public override string ToString()
        {
            return string.Format(base.ToString() + "---> " + this.Score);
        }
    }
}
