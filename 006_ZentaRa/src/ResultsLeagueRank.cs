using System.Collections.Generic;
using UnityEngine;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
using System.Linq;
using TMPro;

public class ResultsLeagueRank : MonoBehaviour 
{
	public TextMeshProUGUI btnNextRank;
	public TextMeshProUGUI btnPrevRank;
	public TextMeshProUGUI actualRankDate;
	public RectTransform rankRowHeigthTemplate;
	public float RankRowHeigth { get; set; }
	public RectTransform listRank;
	public InfiniteScroll rankScroll;
    public GameObject errorRank;
	
	private LeagueRankFilter filter;
	
	/// <summary>
	/// Ranking actual de la liga
	/// </summary>
	private List<LeagueRank> leagueRank;
	/// <summary>
	/// Posicion en el historico de rankings
	/// </summary>
	private List<HistoricScore> leagueHistoricRank;
	
	/// <summary>
	/// These thresholds are passed to every row so each row can mark the move-up and move-down
	/// zones.
	/// </summary>
	private double percentageUp, percentageDown;
	
	/// <summary>
	/// -1 means the live ranking that has not been loaded yet; otherwise it is an index into
	/// leagueHistoricRank, where the last entry is the current week.
	/// </summary>
	private int actualLeagueRank;
	
	public LeagueRankFilter Filter
	{
		get{
			return filter;
		}
	}
	
	void OnEnable(){
        
        //Le damos el valor que queremos al filtro antes de llamar a reloadFilter
        //para evitar que haga doble carga
        actualLeagueRank = -1;
        filter = LeagueRankFilter.All;
		ReloadFilter();
    }
	
	void Awake(){
		
		actualLeagueRank = -1;
		// The scroll reuses row objects, so each recycled row is refilled with the entry at its
		// new index.
		rankScroll.onCreateListElement += (GameObject _gameObject) => {
			_gameObject.GetComponent<LeagueRankRow>().SetHeight(RankRowHeigth);
		};
		rankScroll.onMoveElementToStart += (GameObject _gameObject, int _index) => {
			_gameObject.GetComponent<LeagueRankRow>().SetData(leagueRank[_index], percentageDown, percentageUp, _index);
		};
		rankScroll.onMoveElementToEnd += (GameObject _gameObject, int _index) => {
			_gameObject.GetComponent<LeagueRankRow>().SetData(leagueRank[_index], percentageDown, percentageUp,  _index);
		};
	}
	
	void Start () {
		
        //Le damos el valor que queremos al filtro antes de llamar a reloadFilter
        //para evitar que haga doble carga
		filter = LeagueRankFilter.All;
		ReloadFilter();
		
	}
	#region RankLoad

	/// <summary>
	/// Carga el ranking actual en la posicion actual
	/// </summary>
	public void LoadRank()
	{
		LoadRank(actualLeagueRank);
	}
	
	/// <summary>
	/// Carga el ranking de una posicion concreta
	/// </summary>
	/// <param name="_actualRank">Posicion del ranking a mostrar.</param>
	public void LoadRank(int _actualRank)
	{
		rankScroll.Reset();
		PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black , false);
		errorRank.SetActive(false);
		bool isFollowed = filter == LeagueRankFilter.Followed ? true : false;

		
		
		// The first load needs both the ranking and the history; the history sets the index and
		// the navigation buttons before the rows are shown.
		if(_actualRank < 0)
		{
			RankedGame<LeagueHelper>.Instance.getRankAsync(isFollowed, (List<LeagueRank> rank) => {
				
				leagueRank = rank;
				
				RankedGame<LeagueHelper>.Instance.getHistoricScoreAsync((List<HistoricScore> historic) =>{
						
						leagueHistoricRank = historic;
						
						// Points at the newest week; an empty history gives -1, so the next
						// LoadRank fetches both again.
						actualLeagueRank = leagueHistoricRank.Count - 1;
						
						// The current week's thresholds come from the helper, while past weeks
						// read them from their own history entry.
						percentageUp = RankedGame<LeagueHelper>.Instance.getMpUp();
						percentageDown = RankedGame<LeagueHelper>.Instance.getMpDown();
						
						RefreshDateNavigation();
						
						ShowRank(leagueRank);
						ZentaRa.Debug.Log("succes from historic");
					}, ErrorConnection);
			} , ErrorConnection);
		}else if(actualLeagueRank == leagueHistoricRank.Count - 1)
		{
			// These thresholds are set right after the request starts, before ShowRank runs.
			RankedGame<LeagueHelper>.Instance.getRankAsync(isFollowed, ShowRank, ErrorConnection);
			percentageUp = RankedGame<LeagueHelper>.Instance.getMpUp();
			percentageDown = RankedGame<LeagueHelper>.Instance.getMpDown();
		}else
		{
			// Past weeks are fetched by the game id stored for that history entry.
			RankedGame<LeagueHelper>.Instance.getOldRank( leagueHistoricRank.ElementAt(actualLeagueRank).IdGame, isFollowed, ShowRank, ErrorConnection);
			percentageUp =  leagueHistoricRank.ElementAt(actualLeagueRank).getMpUp(false);
			percentageDown =  leagueHistoricRank.ElementAt(actualLeagueRank).getMpDown(false);
		}
	}
	
	/// <summary>
	/// Muestra los datos del ranking recibido
	/// </summary>
	/// <param name="_rank">Ranking a mostrar.</param>
	private void ShowRank (List<LeagueRank> _rank)
	{
		leagueRank = _rank;
		if(leagueRank.Count == 0)
		{
			PopupManager.Instance.HideLoading();
			errorRank.GetComponent<TextMeshProUGUI>().text = FenroTor.Localization.LocalizationManager.GetText("results.NotPlayed");
			errorRank.SetActive(true);
		}else
		{
			errorRank.SetActive(false);
			int idRankToSelect = -1;
			
			for(int i = 0; i < leagueRank.Count; i++)
			{
				// Without a break the loop keeps the last match; -1 is passed when the user is not
				// in the list.
				if(leagueRank[i].IDUser == ZentaRa.ConnectionManager.UserHelper.Instance.userInfo.UserID)
				{
					idRankToSelect = i;
				}
			}
			// This handler is added on every call and never removed here, so it only stays single
			// if rankScroll.Reset clears onInit.
			rankScroll.onInit += (List<GameObject> _usableElements) => {
				int i = 0;
				foreach (GameObject go in _usableElements) 
				{
					go.GetComponent<LeagueRankRow>().SetData(leagueRank[i], percentageDown, percentageUp, i);
					i++;
				}
				PopupManager.Instance.HideLoading();
			};
			rankScroll.Init(leagueRank.Count, idRankToSelect);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Cambia el filtro mostado
	/// </summary>
	/// <param name="_filter">Nuevo filtro.</param>
	public void ChangeFilter(LeagueRankFilter _filter)
	{
		switch(_filter)
		{
		case LeagueRankFilter.Followed:
			ResultsLeagueManagerRefs.filterRankLogic.ActivateFollowedSwitch();
			break;
		case LeagueRankFilter.All:
			ResultsLeagueManagerRefs.filterRankLogic.ActivateAllSwitch();
			break;
		}
		// The switch visual is updated before the reload, and the filter is stored before LoadRank
		// so the request uses it.
		filter = _filter;
		LoadRank();
	}
	/// <summary>
	/// Vuelve a cargar el filtro actual
	/// </summary>
	public void ReloadFilter()
	{
		// The switch is only resized once ResultsLeagueManagerRefs.Awake has filled the static
		// references.
		if(ResultsLeagueManagerRefs.switchRankResizeLogic != null)
		{
			ResultsLeagueManagerRefs.switchRankResizeLogic.UpdateSwitchSize();
			ResultsLeagueManagerRefs.filterRankLogic.ResizeSwitch();
			switch(filter)
			{
			case LeagueRankFilter.Followed:
				ResultsLeagueManagerRefs.filterRankLogic.ActivateFollowedSwitch();
				break;
			case LeagueRankFilter.All:
				ResultsLeagueManagerRefs.filterRankLogic.ActivateAllSwitch();
				break;
		

			}
		}
	}
	
	/// <summary>
	/// Muestra el ranking de la liga anterior
	/// </summary>
	public void prevRank()
	{
		// Neither this nor nextRank checks bounds; the hidden buttons are what keep the index
		// inside the history.
		actualLeagueRank--;
		RefreshDateNavigation();
		LoadRank();
	}
	
	/// <summary>
	/// Muestra el ranking de la liga siguiente
	/// </summary>
	public void nextRank()
	{
		actualLeagueRank ++;
		RefreshDateNavigation();
		LoadRank();
	}
	
	/// <summary>
	/// Muestra el error de conexion en caso de producirse
	/// </summary>
	/// <param name="e">Excepcion a mostrar.</param>
	private void ErrorConnection(System.Exception e) 
	{
		rankScroll.Reset();
		PopupManager.Instance.HideLoading();
		errorRank.SetActive(true);
		ZentaRa.Debug.Log(e.ToString()+"\n"+(e.InnerException != null ? e.InnerException.ToString() : ""));
	}
	
	/// <summary>
	/// Refresca los datos de el dateNavigation en funcion del historico de campeonatos
	/// </summary>
	private void RefreshDateNavigation (){
		
		
		// A negative index means no history is loaded, so the label shows the next Monday in UTC.
		if(actualLeagueRank >= 0)
		{
			// The newest week has no next button and week 0 has no previous one; each button shows
			// the end date of its neighbour.
			if(actualLeagueRank == leagueHistoricRank.Count - 1)
			{
				btnNextRank.transform.parent.gameObject.SetActive(false);
			}else
			{
				btnNextRank.transform.parent.gameObject.SetActive(true);
				btnNextRank.text = formatDate(leagueHistoricRank.ElementAt(actualLeagueRank + 1).DateEnd);
			}
			
			if(actualLeagueRank == 0)
			{
				btnPrevRank.transform.parent.gameObject.SetActive(false);
			}else
			{
				btnPrevRank.transform.parent.gameObject.SetActive(true);
				btnPrevRank.text = formatDate(leagueHistoricRank.ElementAt(actualLeagueRank - 1).DateEnd);
			}
			
			actualRankDate.text = formatDate(leagueHistoricRank.ElementAt(actualLeagueRank).DateEnd);
			
		}else
		{
			System.DateTime nextWeekDay = CountDownManager.GetNextWeekday (System.DateTime.UtcNow, System.DayOfWeek.Monday);
			actualRankDate.text = formatDate(nextWeekDay);
		}
	}

	/// <summary>
	/// Translates a date to a simple formatted label
	/// </summary>
	/// <returns>the formatted date.</returns>
	/// <param name="date">Date to format.</param>
	private string formatDate(System.DateTime date){
		//Ajustamos el label de los ranking para mostrar el día 
		// que termina el ranking.
		string formattedDate = string.Format("<b>{0:dd}</b>{0:MMM}", date);
		return GameUtils.Functions.ThreeMonthTranslate(formattedDate);
	}
}
