using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenroTor.Values;
using DG.Tweening;
using ZentaRa.Model;
using TMPro;

/// <summary>
/// Esta clase controla el funcionamiento de la ventana de resultados, decidiendo cual de sus 3 c
/// apartados esta seleccionado, gestionando su carga correspondiente y el movimiento del fondo.
/// </summary>
public class ResultsLeague : MonoBehaviour 
{
	/// <summary>
	/// Enumeracion con los 3 secciones que puede mostrar la ventana de resultados.
	/// </summary>
	public enum LeagueResultsSections
	{
		Rank,
		Results,
		Stats
	}
	/// <summary>
	/// Referencia che que contiene los apartados de resultados.
	/// </summary>
	public RectTransform sectionsHolderRt;
	/// <summary>
	/// Array de vectores que contiene el desplazamiento de cada apartado.
	/// </summary>
	private Vector2[] sectionsOffset;
	
	/// <summary>
	/// Referencia che que contiene el panel de ranking.
	/// </summary>
	public RectTransform rankHolderRt;
	/// <summary>
	/// Referencia che que contiene el panel de resultados.
	/// </summary>
	public RectTransform resultsHolderRt;
	/// <summary>
	/// Referencia che que contiene el panel de estadisticas.
	/// </summary>
	public RectTransform statsHolderRt;
	/// <summary>
	/// Botones para seleccionar cada seccion.
	/// </summary>
	public Button btnRank, btnResults,btnStats;
	/// <summary>
	/// Uilabels del nombre de cada seccion, para cambiar su color.
	/// </summary>
	public TextMeshProUGUI btnRankLabel, btnResultsLabel, btnStatsLabel;
	/// <summary>
	/// Seccion que se seleccionara al iniciar la escena.
	/// </summary>
	public int sectionId;
	/// <summary>
	/// Identificador de la seccion seleccionada en un momento concreto.
	/// </summary>
	private LeagueResultsSections currentSection;
	public LeagueResultsSections CurrentSection
	{
		get{
			return currentSection;
		}
	}
	/// <summary>
	/// Indentificador del deal actual.
	/// </summary>
	private int currentDeal = -1;
	
	
	void Awake()
	{
		currentSection = LeagueResultsSections.Rank;
		InitLayout();
	}
	/// <summary>
	/// Inicializacion de la ventana de resultados, en terminos de tamaño y posicion y seleccion de la
	/// seccion inicial.
	/// </summary>
	IEnumerator Start()
	{
		//La operacion no se efectua en Awake ya que ha de ser posterior al setteo de los límites de la BoundedList.
		yield return null;
		
		// Row heights are measured from the template rect after one frame, so the layout has
		// already sized it; in Awake the rect may still be zero.
		ResultsLeagueManagerRefs.rankLogic.RankRowHeigth = Mathf.Abs(ResultsLeagueManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMin - ResultsLeagueManagerRefs.rankLogic.rankRowHeigthTemplate.rect.yMax);
		ResultsLeagueManagerRefs.resultsLogic.RankRowHeigth = Mathf.Abs(ResultsLeagueManagerRefs.resultsLogic.rankRowHeigthTemplate.rect.yMin - ResultsLeagueManagerRefs.resultsLogic.rankRowHeigthTemplate.rect.yMax);

		
		// sectionId is set in the inspector and also overwritten by LoadSection, so only 0, 1 and
		// 2 select a section; any other value leaves the screen on whatever Awake set without
		// loading data.
		if(sectionId == 0)
		{
			SetSection(LeagueResultsSections.Rank, -1);
		}
		if(sectionId == 1)
		{
			//Si venimos de pantalla replay para ver un juego que ya ha sido acabado, entaces mostramos el deal en cuestion
			if(DataStorage.gameDataSession.getGameMode() == FenroTor.Definitions.gamesMode.replay)
			{
				// In replay mode the results section opens on the session's deal number instead of
				// the last deal played.
				SetSection(LeagueResultsSections.Results, DataStorage.gameDataSession.DealNum);
			}
			else
			{
				SetSection(LeagueResultsSections.Results, -1);
			}

		}
		if(sectionId == 2)
		{
			SetSection(LeagueResultsSections.Stats, -1);
		}
		// A failure while loading the end-of-game notifications is logged and swallowed, so the
		// screen still finishes starting.
		try {
			NotificationsFullScreenManager.Manager.loadNotifications (NotificationScene.League);
		}
		catch (System.Exception e){
			ZentaRa.Debug.Log("ERROR ON NOTIFICAtiONS:: " + e.ToString());
		}
	}
	/// <summary>
	/// Inicializacion de los tamaños y posiciones de los elementos de la ventana de resultados.
	/// </summary>
	private void InitLayout()
	{
		// One offset per enum value, indexed by the enum's integer, so the enum order must match
		// these slots.
		sectionsOffset = new Vector2[3];
		sectionsOffset[(int)LeagueResultsSections.Rank] = Vector2.zero;
		
		// Sections sit side by side at 0, 1.5 and 3 screen widths; with a 1000 px screen, Results
		// is at x=1500 and Stats at x=3000.
		resultsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x*1.5f, 0.0f);
		// Moving the holder by the negative of a section's position brings that section to the
		// origin, for example -1500 for Results.
		sectionsOffset[(int)LeagueResultsSections.Results] = -resultsHolderRt.anchoredPosition;
		
		statsHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x*3.0f, 0.0f);
		sectionsOffset[(int)LeagueResultsSections.Stats] = -statsHolderRt.anchoredPosition;
	}
	/// <summary>
	/// Obtiene un entero en funcion del tipo de campeonato.
	/// </summary>
	/// <returns>El numero asociado a cada tipo de campeonato.</returns>
	/// <param name="_type">El tipo de campeonato.</param>
	private int GetLeagueTypeIndex(LeagueType _type)
	{
		switch(_type)
		{
		case LeagueType.C:
			return 0;
		case LeagueType.D:
			return 1;
		case LeagueType.H:
			return 2;
		case LeagueType.S:
			return 3;
		case LeagueType.NT:
			return 4;
		}
		return 0;
	}
	/// <summary>
	/// Carga el apartado de rankings.
	/// </summary>
	public void SetSectionRank()
	{		
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap, -1.0f);
		// The Wall filter is switched back to Name before leaving Results, so Wall is not still
		// selected on a later return.
		DeactivateWall();
		// Passing 0 has no effect here, because the Rank and Stats branches always load with -1.
		SetSection(LeagueResultsSections.Rank, 0);
	}
	/// <summary>
	/// Carga el apartado de resultados.
	/// </summary>
	public void SetSectionResults()
	{
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap, -1.0f);
		// -1 reopens Results on the last deal played, not on the deal shown before.
		SetSection(LeagueResultsSections.Results, -1);
	}
	/// <summary>
	/// Carga el apartado de estadisticas.
	/// </summary>
	public void SetSectionStats()
	{
		SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap, -1.0f);
		DeactivateWall();
		SetSection(LeagueResultsSections.Stats, 0);
	}
	/// <summary>
	/// Desactiva el filtro de resultados correspondiente a la vista de Wall, en el caso en que se estuviera usando.
	/// </summary>
	private void DeactivateWall()
	{
		if(currentSection == LeagueResultsSections.Results)
		{
			if(ResultsLeagueManagerRefs.resultsLogic.Filter == ResultsFilter.Wall)
			{
				ResultsLeagueManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Name);
			}
		}
	}
	/// <summary>
	/// Desplaza el fondo, carga la seccion correspondiente y hace el cambio de color en el boton correspondiente.
	/// </summary>
	/// <param name="_section">Seccion a la que se desplazara.</param>
	/// <param name="_idDeal">Identificador en caso de seleccionar la seccion de reviews de dealls.</param>
	public void SetSection(LeagueResultsSections _section, int _idDeal)
	{
		// The section and deal are stored first so ResetSection can replay this exact call later.
		currentSection = _section;
		currentDeal = _idDeal;
		switch(_section)
		{
			case LeagueResultsSections.Rank:
				rankHolderRt.gameObject.SetActive(true);
				resultsHolderRt.gameObject.SetActive(false);
				statsHolderRt.gameObject.SetActive(false);
				// Only the target section is kept active while the holder slides to its offset, so
				// the other panels do not render or update during the move.
				sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], Timing.changeSectionDuration).SetEase(Ease.OutSine);
				LoadSection(_section, -1);			
				break;
			case LeagueResultsSections.Results:
				rankHolderRt.gameObject.SetActive(false);
				resultsHolderRt.gameObject.SetActive(true);
				statsHolderRt.gameObject.SetActive(false);
				sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], Timing.changeSectionDuration).SetEase(Ease.OutSine);
				LoadSection(_section, _idDeal);			
				break;
			case LeagueResultsSections.Stats:
				rankHolderRt.gameObject.SetActive(false);
				resultsHolderRt.gameObject.SetActive(false);
				statsHolderRt.gameObject.SetActive(true);
				sectionsHolderRt.DOAnchorPos(sectionsOffset[(int)currentSection], Timing.changeSectionDuration).SetEase(Ease.OutSine);
				LoadSection(_section, -1);			
				break;			
		}
		BoldSection(_section);

	}
	/// <summary>
	/// Carga la seccion deseada.
	/// </summary>
	/// <param name="_section">Seccion a cargar.</param>
	/// <param name="_idDeal">Deal a mostrar en caso de ser la seccion de results (-1 si se desea ver el ultimo deal jugado).</param>
	private void LoadSection(LeagueResultsSections _section, int _idDeal)
	{
		currentSection = _section;
		sectionId = (int)_section;
		switch (_section) {
		case LeagueResultsSections.Rank:
			ResultsLeagueManagerRefs.rankLogic.LoadRank();
			break;
		case LeagueResultsSections.Results:
			if(_idDeal == -1)
				ResultsLeagueManagerRefs.resultsLogic.ReloadToLastDeal();
			else
				ResultsLeagueManagerRefs.resultsLogic.ChangeDeal (_idDeal);
			break;
		case LeagueResultsSections.Stats:
			ResultsLeagueManagerRefs.statsLogic.loadStats();
			break;
		}
	}

	/// <summary>
	/// Reloads the current section with the stored deal, for example after data changes.
	/// </summary>
	public void ResetSection()
	{
		SetSection(currentSection, currentDeal);
	}
	/// <summary>
	/// Establece el color en negrita del boton correspondiente a la seccion actual.
	/// </summary>
	/// <param name="_section">Seccion en negrita.</param>
	private void BoldSection(LeagueResultsSections _section)
	{
		switch(_section)
		{
			case LeagueResultsSections.Rank:
				btnRankLabel.color = Colors.resultsSectionSelected;
				btnResultsLabel.color = Colors.resultsSectionUnselected;
				btnStatsLabel.color = Colors.resultsSectionUnselected;
				break;
			case LeagueResultsSections.Results:		
				btnRankLabel.color = Colors.resultsSectionUnselected;
				btnResultsLabel.color = Colors.resultsSectionSelected;
				btnStatsLabel.color = Colors.resultsSectionUnselected;
				break;
			case LeagueResultsSections.Stats:		
				btnRankLabel.color = Colors.resultsSectionUnselected;
				btnResultsLabel.color = Colors.resultsSectionUnselected;
				btnStatsLabel.color = Colors.resultsSectionSelected;
				break;
		}
	}
}
