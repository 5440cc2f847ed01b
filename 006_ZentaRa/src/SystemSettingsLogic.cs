/*
 * Drives the bidding-system settings screen, where eight side-by-side sections list one clickable
 * row per preference, showing its localized label and current option. Awake records the current
 * system and fills rowsSection with that system's layout. Start then measures the template row
 * height, places the sections and instantiates a prefab row per entry, so Awake's data must exist
 * first. Clicking a row advances that preference and redraws its value, while a few paired options
 * force their partner and rebuild every row. Switching systems destroys and rebuilds all rows, and
 * the current system also selects the booklet address openBidBook uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using FenroTor.Localization;
using FenroTor.Values;
using TMPro;
using Holoville.HOTween;
using FenroTor;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using SmartLocalization;
using Debug=ZentaRa.Debug;

public class SystemSettingsLogic:MonoBehaviour
{
	/// <summary>
	/// Its rect sets the spacing between sections. initSections uses the rect's vertical extent as
	/// the offset between one section and the next.
	/// </summary>
	public RectTransform sceneCanvas;
	/// <summary>
	/// Parent of all sections. Tweening its anchoredPosition slides the visible section into view.
	/// </summary>
	public RectTransform sectionsHolder;
	public GameObject systemNameDropdown;
	public TextMeshProUGUI frenchLabel,pcLabel,saycLabel,acolLabel,naturalLabel,precisionLabel,polishLabel;
	public GameObject btnCloseSystemName;

	/// <summary>
	/// One container per section, indexed like sectionNames and rowsSection. It needs at least
	/// eight entries, because initSections indexes it up to sectionNames.Length - 1.
	/// </summary>
	public RectTransform[] sectionsRT;
	public Button sectionPrev,sectionNext;
	public TextMeshProUGUI labelSectionName,labelSystemName;

	/// <summary>
	/// Only used to read a height in Start. Every instantiated row gets that height as its
	/// minHeight.
	/// </summary>
	public RectTransform templateHeightRow;

	/// <summary>
	/// Guards the dropdown methods so that opening twice or closing twice does nothing.
	/// </summary>
	bool _systemNameDropdownOpened=false;
	public bool SystemNameDropdownOpened{set{this._systemNameDropdownOpened=value;}get{return this._systemNameDropdownOpened;}}
	/// <summary>
	/// Index of the visible section, kept in the range 0 to sectionNames.Length - 1 by prevSection
	/// and nextSection.
	/// </summary>
	int _sectionId=0;
	public int SectionId{set{this._sectionId=value;}get{return this._sectionId;}}

	/// <summary>
	/// Localization keys, one per section. Repeated keys are told apart by the number
	/// changeSectionName appends.
	/// </summary>
	string[] sectionNames;
	/// <summary>
	/// Horizontal distance between neighbouring sections. Section i sits at xDesp * i, and the
	/// holder moves by -xDesp * SectionId.
	/// </summary>
	float xDesp;
	/// <summary>
	/// The holder's position before any slide. Every tween target is measured from it, so repeated
	/// slides do not drift.
	/// </summary>
	Vector2 sectionsHolderPosOri;

	/// <summary>
	/// Preferences shown per section: the outer index is the section and the inner order is the row
	/// order. Empty inner arrays leave that section without rows.
	/// </summary>
	public Preferences[][] rowsSection;

	/// <summary>
	/// Row height taken from templateHeightRow in Start. It must be set before instantiateRows
	/// runs.
	/// </summary>
	float sizeHeightRow;

	/// <summary>
	/// Address prefix for the current system's booklet. It is set through setInitialSystem in
	/// Awake, so it is non-null before any button can call openBidBook.
	/// </summary>
	string bidbookUrl;


	#region Unity Methods

	/// <summary>
	/// Awake runs before Start, so the system label, rowsSection and the first section title are
	/// ready before Start builds rows from them.
	/// </summary>
	void Awake()
	{
		sectionNames=new string[8]{"system.Opening","system.Response","system.Response",
			"system.Other","system.Other","system.Overcalls","system.Partner","system.Conventions"};
		// Passing false takes the SystemWithoutLoad path rather than assigning System. It also
		// sets the system name label and the booklet prefix.
		setInitialSystem(BidSystemPreferences.Instance.System,false);
		loadRows();
		SectionId=0;
		changeSectionName();
	}


	#region Ńapa depredadora
	static Dictionary<string, int> cen;
	static Dictionary<string, int> ceo;

	#endregion
	/// <summary>
	/// Chooses the row layout from the current system. Each branch builds exactly eight inner
	/// arrays, matching the eight entries of sectionNames and the sections they fill. BanditSystem,
	/// and any value not tested here, gets the final else layout.
	/// </summary>
	void loadRows() {
		if (BidSystemPreferences.Instance.System == SystemsBidding.SAYC) {
      		rowsSection = new Preferences[][] {
			new Preferences[] {Preferences.PM1LO,Preferences.C2DMulti,Preferences.CGambling,Preferences.CNamyats},	
			new Preferences[] {Preferences.C21GF,Preferences.C1NTForce,Preferences.PJSR},
			new Preferences[] {Preferences.CMinorTransfer,Preferences.P3NTA1H1S,Preferences.CStayman1,Preferences.CStayman2,Preferences.CGarStayman,Preferences.CInvMinors},
			new Preferences[] {Preferences.CDrury,Preferences.CNMF,Preferences.CBlackwood,Preferences.CAcesAftInter,Preferences.CAcesAftX,Preferences.CMontreal},
			new Preferences[] {Preferences.CSplinter,Preferences.CBergen,Preferences.CSmolen,Preferences.CTexas,Preferences.CGSF,Preferences.CM5suitquality},
			new Preferences[] {Preferences.CTwoSuiters,Preferences.CMichaels1C,Preferences.CLeapingMichaels,Preferences.P2N1NTS,Preferences.PTA1NO},
			new Preferences[] {Preferences.CFitShowJump},
			new Preferences[] {Preferences.PA,Preferences.PCC,Preferences.PRPA,Preferences.PDNTC,Preferences.PDSC,Preferences.PSS}
		};
    	}else if (BidSystemPreferences.Instance.System == SystemsBidding.Acol) {
			rowsSection = new Preferences[][] {
			new Preferences[] {Preferences.PM1LO,Preferences.ST2,Preferences.P2NT5CM,Preferences.P2NTOB,Preferences.PGFO,Preferences.CGambling,Preferences.CNamyats},	
			new Preferences[] {Preferences.C21GF,Preferences.C1NTForce,Preferences.CStrongJump,Preferences.CTruscott},
			new Preferences[] {Preferences.CExTruscott,Preferences.CMinorTransfer,Preferences.P3NTA1H1S,Preferences.CStayman1,Preferences.CGarStayman,Preferences.CInvMinors},
			new Preferences[] {Preferences.CNMF,Preferences.CBlackwood,Preferences.CAcesAftInter,Preferences.CAcesAftX,Preferences.CMontreal},
			new Preferences[] {Preferences.CSplinter,Preferences.CSmolen,Preferences.CTexas,Preferences.CGSF,Preferences.CM5suitquality,Preferences.CSupportx,Preferences.CLebOverRev},
			new Preferences[] {Preferences.CTwoSuiters,Preferences.CMichaels1C,Preferences.CLeapingMichaels,Preferences.P2N1NTS,Preferences.PTA1NO},
			new Preferences[] {Preferences.CFitShowJump},
			new Preferences[] {Preferences.PA,Preferences.PCC,Preferences.PRPA,Preferences.PDNTC,Preferences.PDSC,Preferences.PSS}
		};
		}else if (BidSystemPreferences.Instance.System == SystemsBidding.TwoOverOne) {
			rowsSection = new Preferences[][] {
			new Preferences[] {Preferences.P1LOB,Preferences.PM1LO,Preferences.P1NTO,Preferences.P2NT5CM,Preferences.P2NTOB,Preferences.PGFO,Preferences.C2DMulti,Preferences.CGambling,Preferences.CNamyats},	
			new Preferences[] {Preferences.C21GF,Preferences.C1NTForce,Preferences.CXYZ,Preferences.PJSR,Preferences.CJacoby,Preferences.CTruscott},
			new Preferences[] {Preferences.CExTruscott,Preferences.CMinorTransfer,Preferences.P3NTA1H1S,Preferences.CStayman1,Preferences.CStayman2,Preferences.CGarStayman,Preferences.CInvMinors},
			new Preferences[] {Preferences.CRoudi,Preferences.CGazzilli,Preferences.CDrury,Preferences.CNMF,Preferences.CBlackwood,Preferences.CVoidwood,Preferences.CAcesAftInter,Preferences.CAcesAftX,Preferences.CMontreal},
			new Preferences[] {Preferences.CSplinter,Preferences.CBergen,Preferences.CSmolen,Preferences.CTexas,Preferences.CGSF,Preferences.CM5suitquality,Preferences.CSupportx,Preferences.CLebOverRev},
			new Preferences[] {Preferences.CTwoSuiters,Preferences.CMichaels1C,Preferences.CLeapingMichaels,Preferences.P2N1NTS,Preferences.PTA1NO},
			new Preferences[] {Preferences.CFitShowJump},
			new Preferences[] {Preferences.PA,Preferences.PCC,Preferences.PRPA,Preferences.PDNTC,Preferences.PDSC,Preferences.PSS}};
		}else if (BidSystemPreferences.Instance.System == SystemsBidding.Natural) {
			rowsSection = new Preferences[][] {
			new Preferences[] {Preferences.P1LOB,Preferences.PM1LO},	
			new Preferences[] {},
			new Preferences[] {Preferences.CExTruscott},
			new Preferences[] {Preferences.CBlackwood},
			new Preferences[] {Preferences.CSupportx},
			new Preferences[] {},
			new Preferences[] {Preferences.CFitShowJump},
			new Preferences[] {Preferences.PA,Preferences.PCC,Preferences.PRPA,Preferences.PDNTC,Preferences.PDSC,Preferences.PSS}
		};
		}else if (BidSystemPreferences.Instance.System == SystemsBidding.Precision) {
			rowsSection = new Preferences[][] {
			new Preferences[] {Preferences.CNamyats},
			new Preferences[] {},
			new Preferences[] {},
			new Preferences[] {Preferences.CBlackwood,Preferences.CVoidwood,Preferences.CAcesAftInter,Preferences.CAcesAftX},
			new Preferences[] {Preferences.CSplinter,Preferences.CBergen,Preferences.CSmolen,Preferences.CTexas,Preferences.CGSF,Preferences.CM5suitquality,Preferences.CSupportx,Preferences.CLebOverRev},
			new Preferences[] {Preferences.CTwoSuiters,Preferences.CMichaels1C,Preferences.CLeapingMichaels,Preferences.P2N1NTS,Preferences.CI1NT,Preferences.P1NTBP,Preferences.PTA1NO},
			new Preferences[] {Preferences.CFitShowJump},
			new Preferences[] {Preferences.PA,Preferences.PCC,Preferences.PRPA,Preferences.PDNTC,Preferences.PDSC,Preferences.PSS}
		};
		}else if (BidSystemPreferences.Instance.System == SystemsBidding.Polish) {
			rowsSection = new Preferences[][] {
			new Preferences[] {},
			new Preferences[] {},
			new Preferences[] {Preferences.CExTruscott,Preferences.P3NTA1H1S,Preferences.CStayman1,Preferences.CStayman2},
			new Preferences[] {Preferences.CDrury,Preferences.CBlackwood,Preferences.CVoidwood,Preferences.CAcesAftInter},
			new Preferences[] {Preferences.CSmolen,Preferences.CTexas,Preferences.CGSF,Preferences.CM5suitquality,Preferences.CSupportx},
			new Preferences[] {Preferences.CDefence1C,Preferences.CTwoSuiters,Preferences.CLeapingMichaels,Preferences.P2N1NTS,Preferences.PTA1NO},
			new Preferences[] {Preferences.CFitShowJump},
			new Preferences[] {Preferences.PA,Preferences.PCC,Preferences.PRPA,Preferences.PDNTC,Preferences.PDSC,Preferences.PSS}
		};
		}else {
			rowsSection = new Preferences[][] {
			new Preferences[] {Preferences.P1LOB,Preferences.PM1LO,Preferences.P1NTO,Preferences.P2NT5CM,Preferences.P2NTOB,Preferences.PGFO,Preferences.C2DMulti,Preferences.CGambling,Preferences.CNamyats},	
			new Preferences[] {Preferences.C21GF,Preferences.C1NTForce,Preferences.CWalsh,Preferences.PJSR,Preferences.CJacoby,Preferences.CTruscott},
			new Preferences[] {Preferences.CExTruscott,Preferences.CMinorTransfer,Preferences.P3NTA1H1S,Preferences.CStayman1,Preferences.CStayman2,Preferences.CGarStayman,Preferences.CInvMinors},
			new Preferences[] {Preferences.CRoudi,Preferences.CGazzilli,Preferences.CDrury,Preferences.CNMF,Preferences.CBlackwood,Preferences.CVoidwood,Preferences.CAcesAftInter,Preferences.CAcesAftX,Preferences.CMontreal},
			new Preferences[] {Preferences.CSplinter,Preferences.CBergen,Preferences.CSmolen,Preferences.CTexas,Preferences.CGSF,Preferences.CM5suitquality,Preferences.CSupportx,Preferences.CLebOverRev},
			new Preferences[] {Preferences.CTwoSuiters,Preferences.CMichaels1C,Preferences.CLeapingMichaels,Preferences.P2N1NTS,Preferences.PTA1NO},
			new Preferences[] {Preferences.CFitShowJump},
			new Preferences[] {Preferences.PA,Preferences.PCC,Preferences.PRPA,Preferences.PDNTC,Preferences.PDSC,Preferences.PSS}
		};
		}
		
	}


	/// <summary>
	/// Row height is read here rather than in Awake, which keeps the order: measure first, then
	/// build rows that use sizeHeightRow.
	/// </summary>
	void Start()
	{
		// Get row height, necessary to instantiate rows
		sizeHeightRow=Mathf.Abs(templateHeightRow.rect.yMin-templateHeightRow.rect.yMax);

		initSections();
		instantiateRows();
	}
	#endregion 


	#region Public Methods

	/// <summary>
	/// Shows the list, highlights the active system and shows the close button. A second call while
	/// it is open is ignored.
	/// </summary>
	public void openSystemsDropdown()
	{
		if(!SystemNameDropdownOpened){
			systemNameDropdown.SetActive(true);
			SystemNameDropdownOpened=true;
			MarkSelectedSystem(BidSystemPreferences.Instance.System);
			loadCloseSystemNameBtn();
		}
	}

	/// <summary>
	/// Hides the list and the close button, only if it is currently open.
	/// </summary>
	public void closeSystemsDropdown()
	{
		if(SystemNameDropdownOpened){
			systemNameDropdown.SetActive(false);
			SystemNameDropdownOpened=false;
			unloadCloseSystemNameBtn();
		}
	}

	/// <summary>
	/// Exactly one system label gets the app color in bold and the rest are reset to white and
	/// normal, so a previous highlight never lingers. BanditSystem's entry is frenchLabel and
	/// TwoOverOne's entry is pcLabel.
	/// </summary>
	private void MarkSelectedSystem(SystemsBidding systemBidding) {

		switch (systemBidding) {
		case SystemsBidding.BanditSystem:
			frenchLabel.color=Colors.appColors[DataStorage.gameSettings.AppColor];
			frenchLabel.fontStyle=FontStyles.Bold;

			saycLabel.color=Color.white;
			saycLabel.fontStyle=FontStyles.Normal;

			pcLabel.color=Color.white;
			pcLabel.fontStyle=FontStyles.Normal;

			acolLabel.color=Color.white;
			acolLabel.fontStyle=FontStyles.Normal;

			naturalLabel.color=Color.white;
			naturalLabel.fontStyle=FontStyles.Normal;

			precisionLabel.color=Color.white;
			precisionLabel.fontStyle=FontStyles.Normal;

			polishLabel.color=Color.white;
			polishLabel.fontStyle=FontStyles.Normal;
			break;
		case SystemsBidding.SAYC:

			frenchLabel.color=Color.white;
			frenchLabel.fontStyle=FontStyles.Normal;

			saycLabel.color=Colors.appColors[DataStorage.gameSettings.AppColor];
			saycLabel.fontStyle=FontStyles.Bold;

			pcLabel.color=Color.white;
			pcLabel.fontStyle=FontStyles.Normal;

			acolLabel.color=Color.white;
			acolLabel.fontStyle=FontStyles.Normal;

			naturalLabel.color=Color.white;
			naturalLabel.fontStyle=FontStyles.Normal;

			precisionLabel.color=Color.white;
			precisionLabel.fontStyle=FontStyles.Normal;

			polishLabel.color=Color.white;
			polishLabel.fontStyle=FontStyles.Normal;
			break;
		case SystemsBidding.TwoOverOne:

			frenchLabel.color=Color.white;
			frenchLabel.fontStyle=FontStyles.Normal;

			saycLabel.color=Color.white;
			saycLabel.fontStyle=FontStyles.Normal;

			pcLabel.color=Colors.appColors[DataStorage.gameSettings.AppColor];
			pcLabel.fontStyle=FontStyles.Bold;

			acolLabel.color=Color.white;
			acolLabel.fontStyle=FontStyles.Normal;

			naturalLabel.color=Color.white;
			naturalLabel.fontStyle=FontStyles.Normal;

			precisionLabel.color=Color.white;
			precisionLabel.fontStyle=FontStyles.Normal;

			polishLabel.color=Color.white;
			polishLabel.fontStyle=FontStyles.Normal;
			break;
		case SystemsBidding.Acol:

			frenchLabel.color=Color.white;
			frenchLabel.fontStyle=FontStyles.Normal;

			saycLabel.color=Color.white;
			saycLabel.fontStyle=FontStyles.Normal;

			pcLabel.color=Color.white;
			pcLabel.fontStyle=FontStyles.Normal;

			acolLabel.color=Colors.appColors[DataStorage.gameSettings.AppColor];
			acolLabel.fontStyle=FontStyles.Bold;

			naturalLabel.color=Color.white;
			naturalLabel.fontStyle=FontStyles.Normal;

			precisionLabel.color=Color.white;
			precisionLabel.fontStyle=FontStyles.Normal;

			polishLabel.color=Color.white;
			polishLabel.fontStyle=FontStyles.Normal;
			break;
		case SystemsBidding.Natural:

			frenchLabel.color=Color.white;
			frenchLabel.fontStyle=FontStyles.Normal;

			saycLabel.color=Color.white;
			saycLabel.fontStyle=FontStyles.Normal;

			pcLabel.color=Color.white;
			pcLabel.fontStyle=FontStyles.Normal;

			acolLabel.color=Color.white;
			acolLabel.fontStyle=FontStyles.Normal;

			naturalLabel.color=Colors.appColors[DataStorage.gameSettings.AppColor];
			naturalLabel.fontStyle=FontStyles.Bold;

			precisionLabel.color=Color.white;
			precisionLabel.fontStyle=FontStyles.Normal;

			polishLabel.color=Color.white;
			polishLabel.fontStyle=FontStyles.Normal;
			break;
		case SystemsBidding.Precision:

			frenchLabel.color=Color.white;
			frenchLabel.fontStyle=FontStyles.Normal;

			saycLabel.color=Color.white;
			saycLabel.fontStyle=FontStyles.Normal;

			pcLabel.color=Color.white;
			pcLabel.fontStyle=FontStyles.Normal;

			acolLabel.color=Color.white;
			acolLabel.fontStyle=FontStyles.Normal;

			naturalLabel.color=Color.white;
			naturalLabel.fontStyle=FontStyles.Normal;

			precisionLabel.color=Colors.appColors[DataStorage.gameSettings.AppColor];
			precisionLabel.fontStyle=FontStyles.Bold;

			polishLabel.color=Color.white;
			polishLabel.fontStyle=FontStyles.Normal;
			break;
		case SystemsBidding.Polish:

			frenchLabel.color=Color.white;
			frenchLabel.fontStyle=FontStyles.Normal;

			saycLabel.color=Color.white;
			saycLabel.fontStyle=FontStyles.Normal;

			pcLabel.color=Color.white;
			pcLabel.fontStyle=FontStyles.Normal;

			acolLabel.color=Color.white;
			acolLabel.fontStyle=FontStyles.Normal;

			naturalLabel.color=Color.white;
			naturalLabel.fontStyle=FontStyles.Normal;

			precisionLabel.color=Color.white;
			precisionLabel.fontStyle=FontStyles.Normal;

			polishLabel.color=Colors.appColors[DataStorage.gameSettings.AppColor];
			polishLabel.fontStyle=FontStyles.Bold;
			break;
		}
	}

	public void loadCloseSystemNameBtn() {
		btnCloseSystemName.SetActive(true);
	}
	
	public void unloadCloseSystemNameBtn() {
		btnCloseSystemName.SetActive(false);
	}
	#endregion


	#region UI methods

	/// <summary>
	/// Remembers the holder's starting position and lays the sections out in a row, xDesp apart.
	/// For example, with xDesp 600, section 3 sits at x 1800. Layout spacing inside each section
	/// scales with the same distance: 600 * 0.008 gives 4.8.
	/// </summary>
	void initSections()
	{
		sectionsHolderPosOri=sectionsHolder.anchoredPosition;
		Vector3[] corners=new Vector3[4];
		sceneCanvas.GetWorldCorners(corners);
		xDesp=Math.Abs(sceneCanvas.rect.yMax-sceneCanvas.rect.yMin);
		for(int i=0;i<sectionNames.Length;i++)
		{
			sectionsRT[i].anchoredPosition=new Vector2(xDesp*i,0);
			sectionsRT[i].GetComponent<VerticalLayoutGroup>().spacing=xDesp*0.008f;

		}
	}

	/// <summary>
	/// Loads the row prefab once and creates one row per preference, in rowsSection order, under
	/// the matching section.
	/// </summary>
	void instantiateRows()
	{
		GameObject row=Resources.Load(Paths.prefabsFolder+"SystemSettings/SystemSettingsRow") as GameObject;
		for(int i=0;i<rowsSection.Length;i++)
		{
			for(int j=0;j<rowsSection[i].Length;j++)
			{
				instantiateRow(row,i,rowsSection[i][j]);
			}
		}
	}

	/// <summary>
	/// Updates the value text of rows that already exist, without rebuilding them. Each row is
	/// found by its preference name, so the rows must have been built from the current rowsSection.
	/// </summary>
	void reloadRows()
	{
		for(int i=0;i<rowsSection.Length;i++)
		{
			for(int j=0;j<rowsSection[i].Length;j++)
			{
				reloadRow(i,rowsSection[i][j]);
			}
		}

	}

	/// <summary>
	/// Looks up the row whose GameObject name equals the preference name, as set in instantiateRow,
	/// and rewrites its value from the preference's current option.
	/// </summary>
	void reloadRow(int numSection,Preferences preference) {
		TextMeshProUGUI changeTextLabel=sectionsRT[numSection].gameObject.transform.FindChild(preference.ToString()).FindChild("labelValue").GetComponent<TextMeshProUGUI>();
		Image symbol=changeTextLabel.transform.FindChild("Image").GetComponent<Image>();
		string text=LocalizationManager.instance.GetTextValue(BidSystemPreferences.Instance.getPreference(preference).getOptionName());
		changeTextLabel.text=setSymbols(text,symbol);
	}

	/// <summary>
	/// The Image is shown with the sprite and colour of the first suit token found, checked in the
	/// order #C, #D, #H, #S, and is hidden when the text has no token. Then every token in the text
	/// is replaced with a coloured inline TextMeshPro sprite tag. With a null graphic, only the
	/// replacement happens.
	/// </summary>
	private string setSymbols(string text,Image graphic) {

		if(graphic!=null) {

			string path="Sprites/Common/Suits/";
			graphic.gameObject.SetActive(true);

			if(text.Contains("#C")) {
				Sprite symbolSprite=Resources.Load<Sprite>(path+"CWhite");
				graphic.sprite=symbolSprite;
				graphic.color=Colors.suitColors32[Suit.C];
			} else if(text.Contains("#D")) {
				Sprite symbolSprite=Resources.Load<Sprite>(path+"DWhite");
				graphic.sprite=symbolSprite;
				graphic.color=Colors.suitColors32[Suit.D];
			} else if(text.Contains("#H")) {
				Sprite symbolSprite=Resources.Load<Sprite>(path+"HWhite");
				graphic.sprite=symbolSprite;
				graphic.color=Colors.suitColors32[Suit.H];
			} else if(text.Contains("#S")) {
				Sprite symbolSprite=Resources.Load<Sprite>(path+"SWhite");
				graphic.sprite=symbolSprite;
				graphic.color=Colors.suitColors32[Suit.S];
			}else{
				graphic.gameObject.SetActive(false);
			}
		}
		text=text.Replace("#C","<#008000><sprite=0></color>");
		text=text.Replace("#D","<#E64E0F><sprite=1></color>");
		text=text.Replace("#H","<#E10614><sprite=2></color>");
		text=text.Replace("#S","<#140096><sprite=3></color>");	
		return text;

	}
	
	
	/// <summary>
	/// Empties every section that rowsSection covers, so a new layout can be built in its place.
	/// </summary>
	void deinstantiateRows()
	{
		for(int i=0;i<rowsSection.Length;i++)
		{
			deinstantiateRow(i);
		}		
	}

	/// <summary>
	/// Children are collected into a list first and then destroyed. Destroy only takes effect at
	/// the end of the frame, so DetachChildren is what removes the old rows from the section at
	/// once. Without it, rows rebuilt in the same frame could share a name with a stale row that
	/// FindChild would still find.
	/// </summary>
	void deinstantiateRow(int numSection) {
		List<Transform>rows=new List<Transform>();

		foreach(Transform tr in sectionsRT[numSection].transform)	{
			rows.Add(tr);
		}
		foreach(Transform tr in rows) {
			Destroy(tr.gameObject);
		}
		sectionsRT[numSection].transform.DetachChildren();
	}

	/// <summary>
	/// Builds one row: its name is the preference name, which reloadRow depends on. It sets the
	/// label, the current value with suit symbols and the height.
	/// </summary>
	void instantiateRow(GameObject row,int numSection,Preferences preference)
	{
		GameObject myRow=Instantiate(row) as GameObject;

		myRow.name=preference.ToString();


		myRow.GetComponent<LayoutElement>().minHeight=sizeHeightRow;
		myRow.transform.FindChild("labelOption").GetComponent<TextMeshProUGUI>().text=LocalizationManager.instance.
																				GetTextValue(BidSystemPreferences.Instance.
																					getPreference(preference).Label) ;
		string text=LocalizationManager.instance.GetTextValue(BidSystemPreferences.Instance.getPreference(preference).getOptionName());

		TextMeshProUGUI changeTextLabel=myRow.transform.FindChild("labelValue").GetComponent<TextMeshProUGUI>();
		Image symbol=changeTextLabel.transform.FindChild("Image").GetComponent<Image>();
		changeTextLabel.text=setSymbols(text,symbol);
		// Passing false keeps the prefab's local layout instead of preserving its world position,
		// so the section's layout group places it.
		myRow.transform.SetParent(sectionsRT[numSection].transform,false);
		
		// The lambda captures this row and its preference, so each button changes only its own
		// preference.
		myRow.GetComponent<Button>().onClick.AddListener(() => {btnChangeOption(myRow,preference);});
	}


	#region sections movement

	/// <summary>
	/// Steps back one section, wrapping from 0 to the last. The holder then bounces over 0.25
	/// seconds to x = original x - xDesp * SectionId. For example, with xDesp 600 and SectionId 7,
	/// the target is original x - 4200.
	/// </summary>
	public void prevSection()
	{
		SectionId--;
		if(SectionId==-1)
			SectionId=sectionNames.Length-1;
		HOTween.To(sectionsHolder,0.25f,new TweenParms().Prop("anchoredPosition",
			new Vector2(sectionsHolderPosOri.x-xDesp*SectionId,0)).Ease(EaseType.EaseOutBounce));

		changeSectionName();
	}

	/// <summary>
	/// Steps forward one section, wrapping from the last back to 0, and slides the holder the same
	/// way as prevSection.
	/// </summary>
	public void nextSection()
	{
		SectionId++;
		if(SectionId==sectionNames.Length)
			SectionId=0;

		HOTween.To(sectionsHolder,0.25f,new TweenParms().Prop("anchoredPosition",
			new Vector2(sectionsHolderPosOri.x-xDesp*SectionId,0)).Ease(EaseType.EaseOutBounce));
		changeSectionName();

	}




	/// <summary>
	/// Adds a number to the repeated titles. Sections 1 and 2 show "Response (1)" and "(2)" from
	/// SectionId. Sections 3 and 4 show "Other (1)" and "(2)" from SectionId - 2. The rest show the
	/// title alone.
	/// </summary>
	private void changeSectionName()
	{
		if(sectionNames[SectionId]=="system.Response")
		{
			labelSectionName.text=LocalizationManager.instance.GetTextValue(sectionNames[SectionId])+" ("+SectionId+")";

		}else if(sectionNames[SectionId]=="system.Other")
		{
			labelSectionName.text=LocalizationManager.instance.GetTextValue(sectionNames[SectionId])+" ("+(SectionId-2)+")";
		}else
		labelSectionName.text=LocalizationManager.instance.GetTextValue(sectionNames[SectionId]);
	}

	#endregion

	#region btn events

	/// <summary>
	/// Maps a dropdown key to a system and stores it with reloading true. An unknown key changes no
	/// system but still rebuilds the rows, closes the dropdown and recomputes the booklet prefix.
	/// </summary>
	public void setSystem(string system) {
		
		switch(system){
		
		case "bandit":
			Debug.Log("SYSTEM CHANGE: switching to "+ system.ToUpper());
			setInitialSystem(SystemsBidding.BanditSystem,true);
			break;
		
		case "sayc":
			Debug.Log("SYSTEM CHANGE: switching to "+ system.ToUpper());
			setInitialSystem(SystemsBidding.SAYC,true);
			break;
		
		case "2over1":
			Debug.Log("SYSTEM CHANGE: switching to "+ system.ToUpper());
			setInitialSystem(SystemsBidding.TwoOverOne,true);
			break;
		
		case "acol":
			Debug.Log("SYSTEM CHANGE: switching to "+ system.ToUpper());
			setInitialSystem(SystemsBidding.Acol,true);
			break;
		
		case "natural":
			Debug.Log("SYSTEM CHANGE: switching to "+ system.ToUpper());
			setInitialSystem(SystemsBidding.Natural,true);
			break;
		
		case "precision":
			Debug.Log("SYSTEM CHANGE: switching to "+ system.ToUpper());
			setInitialSystem(SystemsBidding.Precision,true);
			break;
		
		case "polish":
			Debug.Log("SYSTEM CHANGE: switching to "+ system.ToUpper());
			setInitialSystem(SystemsBidding.Polish,true);
			break;
		
		}
		// The order matters: old rows are removed before loadRows swaps rowsSection, and new rows
		// are built from the new layout.
		deinstantiateRows();
		loadRows();
		 
		instantiateRows();
		closeSystemsDropdown();
		UpdateBidBookUrl();
		
	}

	/// <summary>
	/// Re-applies the current system through the non-reloading path, refreshing the name label and
	/// booklet prefix. It then rebuilds every row, so all values show the current preference state.
	/// </summary>
	public void reloadAllRows() {
		setInitialSystem(BidSystemPreferences.Instance.System,false);
		deinstantiateRows();
		loadRows();
		instantiateRows();
	}

	/// <summary>
	/// Picks the name key for the system label. Natural uses a key from the bidinfo group. A value
	/// not listed leaves the key empty.
	/// </summary>
	public void setInitialSystem(SystemsBidding systemBidding, bool reloading)
	{
		string nameKey=string.Empty;
		switch(systemBidding)
		{
		case SystemsBidding.BanditSystem:
			nameKey="system.Name.Bandit";
			break;
		case SystemsBidding.SAYC:
			nameKey="system.Name.Sayc";
            break;
		case SystemsBidding.TwoOverOne:
			nameKey="system.Name.2over1";
			break;
		case SystemsBidding.Acol:
			nameKey="system.Name.Acol";
			break;
		case SystemsBidding.Natural:
			nameKey="bidinfo.Convention.Natural";
			break;
		case SystemsBidding.Precision:
			nameKey="system.Name.Precision";
			break;
		case SystemsBidding.Polish:
			nameKey="system.Name.Polish";
			break;
		default:
			break;
		}
		// True assigns System, as a user switch does. False assigns SystemWithoutLoad, as at
		// startup and during reloadAllRows.
		if (reloading)
			BidSystemPreferences.Instance.System=systemBidding;
		else
			BidSystemPreferences.Instance.SystemWithoutLoad=systemBidding;
		LanguageManager languageManager=LocalizationManager.instance;
		labelSystemName.text=languageManager.GetTextValue(nameKey);
		UpdateBidBookUrl();
	}

	/// <summary>
	/// Assigns System its own value so its setter runs again, then refreshes the existing rows'
	/// values in place rather than rebuilding them.
	/// </summary>
	public void loadDefaultSystem()
	{
		BidSystemPreferences.Instance.System=BidSystemPreferences.Instance.System;
		reloadRows();
	}


	/// <summary>
	/// next() advances the preference and returns the key of its new option. Eight pairs are
	/// checked. When the new option conflicts with another preference, that other one is forced to
	/// a fixed option and every row is rebuilt, because a row other than the clicked one has
	/// changed.
	/// </summary>
	public void btnChangeOption(GameObject preferenceRow,Preferences pre) {
		Debug.Log("string: "+pre.ToString());
		string labelString=BidSystemPreferences.Instance.getPreference(pre).next();
		Debug.Log("KEY: "+labelString);
		
		// Custom options:
		if(pre==Preferences.C2DMulti && labelString=="system.Yes"){
			BidSystemPreferences.Instance.getPreference(Preferences.PGFO).setActiveString("system.PGFO.1");
			reloadAllRows();
		}else if(pre==Preferences.PGFO && labelString=="system.PGFO.0"){
			BidSystemPreferences.Instance.getPreference(Preferences.C2DMulti).setActiveString("system.No");
			reloadAllRows();
		}else if(pre==Preferences.CNMF && labelString=="system.Yes"){
			BidSystemPreferences.Instance.getPreference(Preferences.CRoudi).setActiveString("system.No");
			reloadAllRows();
		}else if(pre==Preferences.CRoudi && labelString=="system.Yes"){
			BidSystemPreferences.Instance.getPreference(Preferences.CNMF).setActiveString("system.No");
			reloadAllRows();
		}else if(pre==Preferences.CStayman1 && labelString=="system.Yes"){
			BidSystemPreferences.Instance.getPreference(Preferences.CStayman2).setActiveString("system.No");
			reloadAllRows();
		}else if(pre==Preferences.CStayman2 && labelString=="system.Yes"){
			BidSystemPreferences.Instance.getPreference(Preferences.CStayman1).setActiveString("system.No");
			reloadAllRows();
		}else if(pre==Preferences.CTexas && labelString=="system.CTexas.2"){
			BidSystemPreferences.Instance.getPreference(Preferences.CSupportx).setActiveString("system.No");
			reloadAllRows();
		}else if(pre==Preferences.CSupportx && labelString=="system.Yes"){
			BidSystemPreferences.Instance.getPreference(Preferences.CTexas).setActiveString("system.CTexas.0");
			reloadAllRows();
		}else{

			// General case:
			string label=LocalizationManager.instance.GetTextValue(labelString);
			TextMeshProUGUI changeTextLabel=preferenceRow.transform.FindChild("labelValue").GetComponent<TextMeshProUGUI>();
			Image symbol=changeTextLabel.transform.FindChild("Image").GetComponent<Image>();
			changeTextLabel.text=setSymbols(label,symbol);
		}
			
		

	}
	#endregion
	
	/// <summary>
	/// Stores only the address prefix; openBidBook appends the language code and file extension.
	/// Polish and any unlisted system fall to the default prefix.
	/// </summary>
	private void UpdateBidBookUrl() {
		
		switch(BidSystemPreferences.Instance.System) {
		case SystemsBidding.Acol:
			bidbookUrl="http://www.booklets.example/BiddingBooklet/AcolBook_";
			break;
		case SystemsBidding.BanditSystem:
			bidbookUrl="http://www.booklets.example/BiddingBooklet/HouseBook_";
			break;
		case SystemsBidding.Natural:
			bidbookUrl="http://www.booklets.example/BiddingBooklet/NaturalBook_";
			break;
		case SystemsBidding.Precision:
			bidbookUrl="http://www.booklets.example/BiddingBooklet/PrecisionBook_";
			break;
		case SystemsBidding.SAYC:
			bidbookUrl="http://www.booklets.example/BiddingBooklet/SaycBook_";
			break;
		case SystemsBidding.TwoOverOne:
			bidbookUrl="http://www.booklets.example/BiddingBooklet/TwoOverOneBook_";
			break;
		default:
			bidbookUrl="http://www.booklets.example/BiddingBooklet/BidBook_";
			break;
		}
	}

	/// <summary>
	/// The loaded language picks the file suffix: English, Spanish and Dutch have their own files,
	/// and any other language falls back to the English file. Failures to open are caught and
	/// logged.
	/// </summary>
	public void openBidBook()
	{
		try{
			switch(LocalizationManager.instance.LoadedLanguage)
			{
			case "en-EN":
				Application.OpenURL(bidbookUrl+"EN.pdf");
				break;
			case "es-ES":
				Application.OpenURL(bidbookUrl+"ES.pdf");
				break;
			case "nl-NL":
				Application.OpenURL(bidbookUrl+"NL.pdf");
				break;
			default:
				Application.OpenURL(bidbookUrl+"EN.pdf");
				break;
			}
		}catch(Exception e)
		{
			Debug.Log("Not opened. "+ e.ToString());
		}

	}
	#endregion

}
