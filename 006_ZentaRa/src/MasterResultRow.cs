/*
 * One row of the player's master match history. SetData fills the fields from a history entry or
 * from explicit values. Draw then renders the rival's name, the local date, the point change, a
 * result icon and an alternating background. Tapping the row either opens the rival's profile or
 * reopens the game in the master lobby scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ZentaRa;
using ZentaRa.Client;
using TMPro;
using FenroTor.Scenes;
using ZentaRa.ConnectionManager;
using FenroTor.Functions;

public class MasterResultRow : MonoBehaviour
{
    const string pathSprites = "Sprites/Common/BadgesSmall/";

    public LayoutElement rowLE;
    public UserBadgeRangeController userBadgeRange;
    public Image backgroundImg;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI dateTxt;
    public Image resultIcon;
    public TextMeshProUGUI matchPointsTxt;
	public SwitchBgResize matchPointsBackground;

    private int rowId;
    private int idGame;
    private int userId;
    private string userName;
    private int avatarId;
    private int masterPoints;
    private System.DateTime date;
    private MasterResult result;
    private int matchPoints;

    public void SetHeight(float _height)
    {
        this.rowLE.minHeight = _height;
    }

    public void ShowPopupProfile()
    {
        PopupManager.Instance.showPopupProfile(this.userId, null);
    }

    /// <summary>
    /// The rival is the entry's enemy; a positive point change counts as a win, and zero or a
    /// negative change counts as a loss.
    /// </summary>
    public void SetData(HistoricMasterScore _score, int _index)
    {
		SetData(
			_index, 
			_score.IdGame, 
			_score.Enemy.UserID, 
			_score.Enemy.Name + " " + _score.Enemy.Surname, 
			_score.Enemy.AvatarID, 
			_score.Enemy.MasterPoints, 
			_score.DateStart, 
			_score.DiffMasterPoints, 
			_score.DiffMasterPoints > 0 ? MasterResult.Win : MasterResult.Lose);
    }

    public void SetData(int _rowId, int _idGame, int _userId, string _userName, int _avatarId, int _masterPoints, System.DateTime _date, int _matchPoints, MasterResult _result)
    {
        this.rowId = _rowId;
        this.idGame = _idGame;
        this.userId = _userId;
        this.userName = _userName;
        this.avatarId = _avatarId;
        this.masterPoints = _masterPoints;
        this.date = _date;
        this.result = _result;
        this.matchPoints = _matchPoints;

        Draw();
    }

    void Draw()
    {
        userBadgeRange.SetData(avatarId, masterPoints);
        nameTxt.text = userName;
        // The stored date is converted to the device's local time before it is formatted as
        // day/month/year hours:minutes.
        dateTxt.text = date.ToLocalTime().ToString("dd/MM/yyyy HH:mm");
        matchPointsTxt.text = matchPoints.ToString();
		matchPointsBackground.UpdateSize(false);

        // The icon follows the sign of matchPoints rather than the stored result, so a change of
        // zero shows the draw icon.
        if (matchPoints > 0)
            resultIcon.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Results/cupWonIcon");
        else if (matchPoints < 0)
            resultIcon.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Results/cupLostIcon");
        else
            resultIcon.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Results/cupDrawIcon");

        // Only rows with an even id show the background, which gives alternating stripes.
        this.backgroundImg.enabled = this.rowId % 2 == 0;
    }

    public void openGameInLobby()
    {
        // After the press animation, a loading popup appears and the game id, rival and points are
        // handed to mmHelper. The master lobby scene is then loaded by its build index.
        Animations.BtnPress(this.GetComponent<RectTransform>(), delegate
        {
            PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);

            mmHelper.Instance.setDataOldGameAPI(this.idGame, this.userId, this.userName, this.avatarId, this.masterPoints, this.matchPoints);
            SceneManager.LoadScene(FenroTor.Scenes.Scenes.SceneToIndex(FenroTor.Scenes.SceneBridge.MasterLobby));
        });
    }

}
