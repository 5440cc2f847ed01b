/*
 * Turns one JSON object of best and average results into typed values, reading each value only
 * when its property is first asked for. Each getter calls a private loader and then returns a
 * backing field. The loader first gets a sub-object from the root through a JSON loader, which
 * keeps the parsed sub-object once parsing succeeds. It then reads the value from that sub-object.
 * A value that can't be read becomes -1 for numbers, DateTime.Now for dates and an empty list for
 * leagues. Getters can be called in any order, because each one starts its own loading.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ZentaRa.Client
{
	public class Best
	{
		/// <summary>
		/// Root object given to the constructor; every loader reads its keys from here.
		/// </summary>
		private JObject json;

		private JObject bestLeaguePosJson;


		/// <summary>
		/// Empty means either not loaded yet or the last load failed, so the list is rebuilt on
		/// each access until it has entries.
		/// </summary>
		private List<BestLeague> bestLeagueList;

		private JObject bestBlitzScoreJson;
		private int bestBlitzScoreID;
		private int bestBlitzScore;
		private DateTime bestBlitzScoreDate;

		private JObject bestBlitzPosJson;
		private int bestBlitzPosID;
		private int bestBlitzPos;
		private DateTime bestBlitzPosDate;

		private JObject bestMasterPointsJson;
		private int bestMasterPointsID;
		private int bestMasterPoints;
		private DateTime bestMasterPointsDate;

		private JObject bestMasterPosJson;
		private int bestMasterPosID;
		private int bestMasterPos;
		private DateTime bestMasterPosDate;


		/// <summary>
		/// -1 marks these averages as not loaded; a stored value of -1 is therefore read again from
		/// the JSON on each access.
		/// </summary>
		private int avgLeaguePos;

		private int avgBlitzPos;
		private int avgBlitzScore;


		/// <summary>
		/// Sets every field to its fallback so that a getter whose loader fails still returns a
		/// defined value; the dates start as the construction time.
		/// </summary>
		public Best(JObject json)
		{
			this.json = json;

			bestLeaguePosJson = null;
			bestLeagueList = new List<BestLeague>();

			bestBlitzScoreJson = null;
			bestBlitzScoreID = -1;
			bestBlitzScore = -1;
			bestBlitzScoreDate = DateTime.Now;

			bestBlitzPosJson = null;
			bestBlitzPosID = -1;
			bestBlitzPos = -1;
			bestBlitzPosDate = DateTime.Now;

			bestMasterPointsJson = null;
			bestMasterPointsID = -1;
			bestMasterPoints = -1;
			bestMasterPointsDate = DateTime.Now;

			bestMasterPosJson = null;
			bestMasterPosID = -1;
			bestMasterPos = -1;
			bestMasterPosDate = DateTime.Now;


			avgLeaguePos = -1;

			avgBlitzPos = -1;
			avgBlitzScore = -1;
		}

		/// <summary>
		/// Keeps the parsed object only on success; any exception, such as from a missing key or
		/// text that isn't a JSON object, leaves null, so the next call tries again.
		/// </summary>
		private void loadBestLeaguePosJson()
		{
			if (this.bestLeaguePosJson == null)
			{
				try
				{
					this.bestLeaguePosJson = JObject.Parse(this.json["best_league_pos"].ToString());
				}
				catch
				{
					this.bestLeaguePosJson = null;
				}
			}
		}

		/// <summary>
		/// The Count guard makes a filled list final, but an empty object or a failed parse is
		/// tried again on the next call.
		/// </summary>
		private void loadBestLeagueList()
		{
			if (this.bestLeagueList.Count > 0)
			{
				return;
			}

			this.loadBestLeaguePosJson();

			try
			{
				// If the parse above failed, this JSON is null and the foreach throws, which lands
				// in the catch below.
				foreach (var league in this.bestLeaguePosJson)
				{
					// Each property name must parse as an int, so {"3": {...}} yields a BestLeague
					// with 3 and its value as a fresh JObject.
					this.bestLeagueList.Add(new BestLeague(int.Parse(league.Key), JObject.Parse(league.Value.ToString())));
				}
			}
			catch
			{
				// A failure partway through drops the entries already added instead of keeping a
				// partial list.
				this.bestLeagueList = new List<BestLeague>();
			}
		}


		private void loadBestBlitzScoreJson()
		{
			if (this.bestBlitzScoreJson == null)
			{
				try
				{
					this.bestBlitzScoreJson = JObject.Parse(this.json["best_blitz_score"].ToString());
				}
				catch
				{
					this.bestBlitzScoreJson = null;
				}
			}
		}

		/// <summary>
		/// Unlike the JSON loader, this and the other field loaders read their field again on every
		/// call, so their backing fields always show the current JSON.
		/// </summary>
		private void loadBestBlitzScoreID()
		{
			this.loadBestBlitzScoreJson();

			try
			{
				// The token's text is parsed: 42 or "42" gives 42, while 4.5 or a missing id
				// throws and gives -1.
				this.bestBlitzScoreID = int.Parse(this.bestBlitzScoreJson["id"].ToString());
			}
			catch
			{
				this.bestBlitzScoreID = -1;
			}
		}

		private void loadBestBlitzScore()
		{
			this.loadBestBlitzScoreJson();

			try
			{
				this.bestBlitzScore = int.Parse(this.bestBlitzScoreJson["score"].ToString());
			}
			catch
			{
				this.bestBlitzScore = -1;
			}
		}

		private void loadBestBlitzScoreDate()
		{
			this.loadBestBlitzScoreJson();

			try
			{
				// DateTime.Parse follows the current culture; when it fails, the fallback is the
				// time of this call, so the value differs from one call to the next.
				this.bestBlitzScoreDate = DateTime.Parse(this.bestBlitzScoreJson["date"].ToString());
			}
			catch
			{
				this.bestBlitzScoreDate = DateTime.Now;
			}
		}

		private void loadBestBlitzPosJson()
		{
			if (this.bestBlitzPosJson == null)
			{
				try
				{
					this.bestBlitzPosJson = JObject.Parse(this.json["best_blitz_pos"].ToString());
				}
				catch
				{
					this.bestBlitzPosJson = null;
				}
			}
		}

		private void loadBestBlitzPosID()
		{
			this.loadBestBlitzPosJson();

			try
			{
				this.bestBlitzPosID = int.Parse(this.bestBlitzPosJson["id"].ToString());
			}
			catch
			{
				this.bestBlitzPosID = -1;
			}
		}

		private void loadBestBlitzPos()
		{
			this.loadBestBlitzPosJson();

			try
			{
				this.bestBlitzPos = int.Parse(this.bestBlitzPosJson["position"].ToString());
			}
			catch
			{
				this.bestBlitzPos = -1;
			}
		}

		private void loadBestBlitzPosDate()
		{
			this.loadBestBlitzPosJson();

			try
			{
				this.bestBlitzPosDate = DateTime.Parse(this.bestBlitzPosJson["date"].ToString());
			}
			catch
			{
				this.bestBlitzPosDate = DateTime.Now;
			}
		}

		private void loadBestMasterPointsJson()
		{
			if (this.bestMasterPointsJson == null)
			{
				try
				{
					// Reads the best_master_score key; its master_points, id and date fields feed
					// the BestMasterPoints properties.
					this.bestMasterPointsJson = JObject.Parse(this.json["best_master_score"].ToString());
				}
				catch
				{
					this.bestMasterPointsJson = null;
				}
			}
		}

		private void loadBestMasterPointsID()
		{
			this.loadBestMasterPointsJson();

			try
			{
				this.bestMasterPointsID = int.Parse(this.bestMasterPointsJson["id"].ToString());
			}
			catch
			{
				this.bestMasterPointsID = -1;
			}
		}

		private void loadBestMasterPoints()
		{
			this.loadBestMasterPointsJson();

			try
			{
				this.bestMasterPoints = int.Parse(this.bestMasterPointsJson["master_points"].ToString());
			}
			catch
			{
				this.bestMasterPoints = -1;
			}
		}

		private void loadBestMasterPointsDate()
		{
			this.loadBestMasterPointsJson();

			try
			{
				this.bestMasterPointsDate = DateTime.Parse(this.bestMasterPointsJson["date"].ToString());
			}
			catch
			{
				this.bestMasterPointsDate = DateTime.Now;
			}
		}

		private void loadBestMasterPosJson()
		{
			if (this.bestMasterPosJson == null)
			{
				try
				{
					// Same caching rule as the other JSON loaders: only a successful parse is
					// kept.
					this.bestMasterPosJson = JObject.Parse(this.json["best_master_pos"].ToString());
				}
				catch
				{
					this.bestMasterPosJson = null;
				}
			}
		}

		private void loadBestMasterPosID()
		{
			this.loadBestMasterPosJson();

			try
			{
				this.bestMasterPosID = int.Parse(this.bestMasterPosJson["id"].ToString());
			}
			catch
			{
				this.bestMasterPosID = -1;
			}
		}

		private void loadBestMasterPos()
		{
			this.loadBestMasterPosJson();

			try
			{
				this.bestMasterPos = int.Parse(this.bestMasterPosJson["position"].ToString());
			}
			catch
			{
				this.bestMasterPos = -1;
			}
		}

		private void loadBestMasterPosDate()
		{
			this.loadBestMasterPosJson();

			try
			{
				this.bestMasterPosDate = DateTime.Parse(this.bestMasterPosJson["date"].ToString());
			}
			catch
			{
				this.bestMasterPosDate = DateTime.Now;
			}
		}


		/// <summary>
		/// These average loaders read plain values straight from the root instead of from a
		/// sub-object, and skip the read once the value is not -1.
		/// </summary>
		private void loadAvgLeaguePos()
		{
			if (this.avgLeaguePos == -1)
			{
				try
				{
					this.avgLeaguePos = int.Parse(this.json["avg_league_pos"].ToString());
				}
				catch
				{
					this.avgLeaguePos = -1;
				}
			}
		}

		private void loadAvgBlitzScore()
		{
			if (this.avgBlitzScore == -1)
			{
				try
				{
					this.avgBlitzScore = int.Parse(this.json["avg_blitz_score"].ToString());
				}
				catch
				{
					this.avgBlitzScore = -1;
				}
			}
		}

		private void loadAvgBlitzPos()
		{
			if (this.avgBlitzPos == -1)
			{
				try
				{
					this.avgBlitzPos = int.Parse(this.json["avg_blitz_pos"].ToString());
				}
				catch
				{
					this.avgBlitzPos = -1;
				}
			}
		}


		/// <summary>
		/// Returns the internal list itself, so a caller that adds to it also stops any further
		/// loading through the Count guard.
		/// </summary>
		public List<BestLeague> BestLeagueList
		{
			get
			{
				this.loadBestLeagueList();
				return this.bestLeagueList;
			}
		}

		/// <summary>
		/// The blitz score, blitz position and master getters follow one pattern: the loader runs
		/// first, then the field is returned, so -1 or the current time means the value could not
		/// be read.
		/// </summary>
		public int BestBlitzScoreID
		{
			get
			{
				this.loadBestBlitzScoreID();
				return this.bestBlitzScoreID;
			}
		}

		public int BestBlitzScore
		{
			get
			{
				this.loadBestBlitzScore();
				return this.bestBlitzScore;
			}
		}

		public DateTime BestBlitzScoreDate
		{
			get
			{
				this.loadBestBlitzScoreDate();
				return this.bestBlitzScoreDate;
			}
		}

		public int BestBlitzPosID
		{
			get
			{
				this.loadBestBlitzPosID();
				return this.bestBlitzPosID;
			}
		}

		public int BestBlitzPos
		{
			get
			{
				this.loadBestBlitzPos();
				return this.bestBlitzPos;
			}
		}

		public DateTime BestBlitzPosDate
		{
			get
			{
				this.loadBestBlitzPosDate();
				return this.bestBlitzPosDate;
			}
		}

		public int BestMasterPointsID
		{
			get
			{
				this.loadBestMasterPointsID();
				return this.bestMasterPointsID;
			}
		}

		public int BestMasterPoints
		{
			get
			{
				this.loadBestMasterPoints();
				return this.bestMasterPoints;
			}
		}

		public DateTime BestMasterPointsDate
		{
			get
			{
				this.loadBestMasterPointsDate();
				return this.bestMasterPointsDate;
			}
		}

		public int BestMasterPosID
		{
			get
			{
				this.loadBestMasterPosID();
				return this.bestMasterPosID;
			}
		}

		public int BestMasterPos
		{
			get
			{
				this.loadBestMasterPos();
				return this.bestMasterPos;
			}
		}

		public DateTime BestMasterPosDate
		{
			get
			{
				this.loadBestMasterPosDate();
				return this.bestMasterPosDate;
			}
		}

		/// <summary>
		/// The average getters return -1 until the root has a key holding an integer.
		/// </summary>
		public int AvgLeaguePos
		{
			get
			{
				this.loadAvgLeaguePos();
				return this.avgLeaguePos;
			}
		}

		public int AvgBlitzPos
		{
			get
			{
				this.loadAvgBlitzPos();
				return this.avgBlitzPos;
			}
		}

		public int AvgBlitzScore
		{
			get
			{
				this.loadAvgBlitzScore();
				return this.avgBlitzScore;
			}
		}
	}
}
