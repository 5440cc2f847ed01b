/*
 * Holds one leaderboard row's player data and renders it into the row's texts, badge and
 * background. Subclasses fill the fields with SetData and then call Draw, and use UserOwnsRow
 * together with SetRowAsOwned to highlight the signed-in player's row.
 */
using ZentaRa.ConnectionManager;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;

public class RankRow : MonoBehaviour
{
	private const string pathSprites = "Sprites/Common/BadgesSmall/";

	#region Public protected parameters

	public LayoutElement rowLE;
	public Image backgroundImg;
	public UserBadgeRangeController userBadgeRange;
	public TextMeshProUGUI positionTxt;
	public TextMeshProUGUI nameTxt;

	#endregion

	#region Private protected parameters

	private int rowId;
	private int userId;
	private int userAvatarId;
	private string userName;
	private int userMasterPoints;
	private int position;

	#endregion




	/// <summary>
	/// Sets the layout element's minimum height, so the parent layout reserves at least this much
	/// space for the row.
	/// </summary>
	public void SetHeight(float _height)
	{
		this.rowLE.minHeight = _height;
	}

	public void ShowPopupProfile()
	{
		PopupManager.Instance.showPopupProfile(userId);
	}

	protected void SetData(int _rowId, int _userId, string _userName, int _avatarId, int _userMasterPoints, int _position)
	{
		this.rowId = _rowId;
		this.userId = _userId;
		this.userName = _userName;
		this.userAvatarId = _avatarId;
		this.userMasterPoints = _userMasterPoints;
		this.position = _position;
	}

	protected void Draw()
	{
		userBadgeRange.SetData(userAvatarId, userMasterPoints);
		positionTxt.text = position.ToString();
		nameTxt.text = userName;

		// Rows with an even rowId show the background and odd ones hide it, giving stripes: row 0
		// is shaded and row 1 is plain.
		backgroundImg.enabled = (rowId % 2 == 0) ? true : false;
	}

	protected bool UserOwnsRow()
	{
		// True when this row's userId equals the UserID held in UserHelper's userInfo at the time
		// of the call.
		return userId == ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
	}

	protected void SetRowAsOwned(bool _owned = true)
	{
		ColorManager cp = positionTxt.GetComponent<ColorManager>();
		ColorManager cn = nameTxt.GetComponent<ColorManager>();

		// Owned rows get a ColorManager on each label, added only where one is missing, plus bold
		// text. Un-owning destroys those components and resets both labels to black, normal text.
		if(_owned)
		{
			if (cp == null) positionTxt.gameObject.AddComponent<ColorManager>();
			if (cn == null) nameTxt.gameObject.AddComponent<ColorManager>();
			positionTxt.fontStyle = TMPro.FontStyles.Bold;
			nameTxt.fontStyle = TMPro.FontStyles.Bold;
		}
		else
		{
			if (cp != null) Component.Destroy(cp);
			if (cn != null) Component.Destroy(cn);
			positionTxt.color = Color.black;
			nameTxt.color = Color.black;
			positionTxt.fontStyle = TMPro.FontStyles.Normal;
			nameTxt.fontStyle = TMPro.FontStyles.Normal;
		}

	}

	protected void AlterRowLabelsSpacing()
	{		
		positionTxt.GetComponent<FontSize>().AlterCharSpacing();
	}
}
