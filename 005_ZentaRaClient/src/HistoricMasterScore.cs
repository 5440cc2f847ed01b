using System;
using ZentaRa.Model;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    /// <summary>
    /// Historic of master games of one user
    /// </summary>
    public class HistoricMasterScore
    {
        /// <summary>
        /// Game's id
        /// </summary>
        private int idGame;

        /// <summary>
        /// Difference between the master points
        /// </summary>
        private int diffMasterPoints;

        /// <summary>
        /// Date of joining the game
        /// </summary>
        private DateTime dateJoin;

        /// <summary>
        /// Date the game start
        /// </summary>
        private DateTime dateStart;

        /// <summary>
        /// Date the game end
        /// </summary>
        private DateTime dateEnd;

        /// <summary>
        /// User that generate this score
        /// </summary>
        private User user;

        /// <summary>
        /// Enemy
        /// </summary>
        private UserInfo enemy;


        /// <summary>
        /// Special score for master historic games
        /// </summary>
        public HistoricMasterScore(int idGame, int diffMasterPoints,
                DateTime dateJoin, DateTime dateStart, DateTime dateEnd,
                User user, UserInfo enemy)
        {
            // All values are set here and never change; unlike the lazy models, nothing is parsed
            // from JSON.
            this.idGame = idGame;
            this.diffMasterPoints = diffMasterPoints;

            this.dateJoin = dateJoin;
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;

            // The user is kept but has no accessor; only the enemy is exposed.
            this.user = user;
            this.enemy = enemy;
        }


        /// <summary>
        /// Accessor of the idGame
        /// </summary>
        public int IdGame
        {
            get { return this.idGame; }
        }

        /// <summary>
        /// Accessor of the diffMasterPoints
        /// </summary>

        public int DiffMasterPoints
        {
            get { return this.diffMasterPoints; }
        }

        /// <summary>
        /// Accessor of the dateJoin
        /// </summary>

        public DateTime DateJoin
        {
            get { return this.dateJoin; }
        }

        /// <summary>
        /// Accessor of the dateStart
        /// </summary>
        public DateTime DateStart
        {
            get { return this.dateStart; }
        }

        /// <summary>
        /// Accessor of the dateEnd
        /// </summary>
        public DateTime DateEnd
        {
            get { return this.dateEnd; }
        }
        
        /// <summary>
        /// Accessor of the enemy
        /// </summary>
        public UserInfo Enemy
        {
            // Returns whatever was passed to the constructor, which may be null.
            get { return this.enemy; }
        }

        public override string ToString()
        {
            // Braces in the concatenated text would be taken as format items and throw; the date
            // is always written day-first in 24-hour form, whatever the culture.
            return String.Format("[RankGame]: id: " + this.idGame + " Diff Master Points: " + this.diffMasterPoints + " Fecha: " + this.dateEnd.ToString("dd/MM/yyyy HH:mm:ss"));
        }
    }
}
