using UnityEngine;


/// <summary>
/// Awake copies the components from the assigned objects into static fields, so other scripts can
/// only read them after this Awake has run, and a newer instance replaces them.
/// </summary>
public class ResultsLeagueManagerRefs : MonoBehaviour 
{
	/// <summary>
	/// Manager en donde está el logic de resultados de un juego
	/// </summary>
	public GameObject leagueResultsManager;
	/// <summary>
	/// Controla la ventana de resultados.
	/// </summary>
	public static ResultsLeague leagueResultsLogic;

	/// <summary>
	/// Maanger de algun tipo de ranking
	/// </summary>
	public GameObject rankManager;
	/// <summary>
	/// Referencia al script que muestra rankings.
	/// </summary>
	public static ResultsLeagueRank rankLogic;
	/// <summary>
	/// Manager del filtro de rankings.
	/// </summary>
	public GameObject filterRankManager;
	/// <summary>
	/// Referencia al script del filtro de rankings.
	/// </summary>
	public static FilterRank filterRankLogic;
	/// <summary>
	/// Referencia del script para gestionar el ancho del filtro de rankings.
	/// </summary>
	public static SwitchResize switchRankResizeLogic;
	/// <summary>
	/// Manager de los resultados de una partida
	/// </summary>
	public GameObject resultsManager;
	/// <summary>
	/// Referencia al script que carga los resultados de un partido.
	/// </summary>
	public static ResultsLeagueResults resultsLogic;
	/// <summary>
	/// Manager del filtro de resultados.
	/// </summary>
	public GameObject filterResultsManager;
	/// <summary>
	/// Referencia al script del filtro de resultados.
	/// </summary>
	public static FilterResults filterResultsLogic;
	/// <summary>
	/// Referencia del script para gestionar el ancho del filtro de resultados.
	/// </summary>
	public static SwitchResize switchResultsResizeLogic;
	/// <summary>
	/// Manager del wall
	/// </summary>
	public GameObject wallManager;
	/// <summary>
	/// Referencia al script que carga los datos requeridos en la vista Wall.
	/// </summary>
	public static WallLogic wallLogic;
	/// <summary>
	/// Manager de las reviews
	/// </summary>
	public GameObject reviewManager;

	/// <summary>
	/// Referencia al script que carga los datos pertenecientes a un deal dentro de la vista Wall.
	/// </summary>
	public static ReviewHandLogic reviewLogic;
	private static GameObject reviewBiddingHolder;
	/// <summary>
	/// Referencia al objecto que contiene las rows de bidding.
	/// </summary>
	public static GameObject ReviewBiddingHolder
	{
		get{
			// The lookup is cached after the first success; while it is null, every access runs
			// GameObject.Find again, and it returns the first active object named "Bidding".
			if(reviewBiddingHolder == null)
				reviewBiddingHolder = GameObject.Find("Bidding");
			return reviewBiddingHolder;
		}
	}


	private static ReviewBidding reviewBiddingLogic;
	/// <summary>
	/// Referencia al script que carga los datos referentes al bidding de un deal.
	/// </summary>
	public static ReviewBidding ReviewBiddingLogic
	{
		get
		{
			return reviewBiddingLogic;
		}
		set
		{
			reviewBiddingLogic = value;
		}
	}
	/// <summary>
	/// Manager de las stats
	/// </summary>
	public GameObject statsManager;

	/// <summary>
	/// Referencia al script que carga las estadisticas.
	/// </summary>
	public static ResultsLeagueStats statsLogic;
	/// <summary>
	/// Manager del histograma.
	/// </summary>
	public GameObject statsHistogram;
	/// <summary>
	/// Referencia al script del histograma.
	/// </summary>
	public static HistogramLogic statsHistogramLogic;
	/// <summary>
	/// Manager del manager de la media
	/// </summary>
	public GameObject averageHolder;

	/// <summary>
	/// Referencia al script que carga los datos requeridos en comparación con la media.
	/// </summary>
	public static AverageLogic averageLogic;

			
	void Awake()
	{
		leagueResultsLogic = leagueResultsManager.GetComponent<ResultsLeague>();
		
		//Ranks
		rankLogic = rankManager.GetComponent<ResultsLeagueRank>();
		filterRankLogic = filterRankManager.GetComponent<FilterRank>();
		// The filter switch and its resize script are both read from the same object.
		switchRankResizeLogic = filterRankManager.GetComponent<SwitchResize>();
		
		//Results
		resultsLogic = resultsManager.GetComponent<ResultsLeagueResults>();
		filterResultsLogic = filterResultsManager.GetComponent<FilterResults>();
		// As with the rank filter, FilterResults and its SwitchResize must sit on the same object.
		switchResultsResizeLogic = filterResultsManager.GetComponent<SwitchResize>();
		wallLogic = wallManager.GetComponent<WallLogic>();
		reviewLogic = reviewManager.GetComponent<ReviewHandLogic>();
		
		//Stats
		statsLogic = statsManager.GetComponent<ResultsLeagueStats>();
		statsHistogramLogic = statsHistogram.GetComponent<HistogramLogic>();
		averageLogic = averageHolder.GetComponent<AverageLogic>();
	}
}
