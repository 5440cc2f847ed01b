/*
 * Renders a single comment on the results wall and relays its delete, report and profile buttons.
 * Awake binds the row to the wall logic of the active results scene, league or mini. SetData
 * relies on that binding, since it measures the message through the wall's shared reference text
 * to size the row. The delete button is hidden unless the logged-in user wrote the comment, and
 * the report button is hidden when they did.
 */
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FenroTor.Scenes;
using FenroTor.Definitions;

using BridgeDebug = ZentaRa.Debug;

public class LeagueWallRowLogic : MonoBehaviour
{
	private const string tracePrefix = "[LEAGUE WALL ROW] - ";
	
	public Image userBadgeImg;
	public TextMeshProUGUI userNameLabel;
	public TextMeshProUGUI dateLabel;
	public TextMeshProUGUI messageText;
	public TextMeshProUGUI abuseLabel;
	public LayoutElement rowLe;
	public RectTransform dataHolderRt;
	public GameObject deleteBtn;
	public GameObject reportBtn;
	
    public Comment Comment => comment;
    private Comment comment;
	
	WallLogic wallLogic;

	private void Awake()
	{
		// Any other scene leaves wallLogic null; the row's measuring and its button relays need it
		// set.
		if(SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])) 
		{
			wallLogic = ResultsLeagueManagerRefs.wallLogic;
		} 
		else if(SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini])) 
		{
			wallLogic = ResultsMiniManagerRefs.wallLogic;
		}
	}

	public void InitRowLayout() 
	{
		if(SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league])) 
		{
			// A width delta of 0 keeps the anchored width. The height copies the wall's reference
			// data holder, which SetRowHeight later uses as the minimum row height.
			dataHolderRt.sizeDelta = new Vector2(0, ResultsLeagueManagerRefs.wallLogic.refRowDataHolderRt.rect.height);
		} 
		else if(SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini])) 
		{
			dataHolderRt.sizeDelta = new Vector2(0, ResultsMiniManagerRefs.wallLogic.refRowDataHolderRt.rect.height);
		}
	}

	public void SetData(Comment _comment)
	{
		try
		{
			comment = _comment;

			// Names the GameObject after the comment id, so id 42 gives "Comment42".
			name = "Comment" + comment.IdComment;
			CheckDelete();
			CheckReport();

			// The shared reference label receives the text, and ForceMeshUpdate rebuilds it at
			// once, so preferredHeight reflects this message rather than the previous one.
			wallLogic.messageRef.text = comment.Message;
			wallLogic.messageRef.ForceMeshUpdate();
			BridgeDebug.Log(tracePrefix + "Message preferredHeight set to [" + wallLogic.messageRef.preferredHeight + "]" + "\nBadge id [" + comment.Publisher.AvatarID + "]");

			SetRowHeight(wallLogic.messageRef.preferredHeight);

			// An avatar id of -1 falls back to badge 1.
			userBadgeImg.sprite = Resources.Load<Sprite>("Sprites/Common/BadgesSmall/imgBadgeSmall" + (comment.Publisher.AvatarID == -1 ? 1 : comment.Publisher.AvatarID) );
			userNameLabel.text = comment.Publisher.Name + " " + comment.Publisher.Surname;
			// Day and month go on one line, hours and minutes on the next.
			dateLabel.text = comment.DatePublished.ToString("dd/MM\nHH:mm");
			messageText.text = comment.Message;
		}
		catch (System.Exception e)
		{
			BridgeDebug.Log("Error setting comment data. " + e.ToString() + " - " + e.InnerException?.ToString());
		}
	}

    private void SetRowHeight(float _messageHeight)
	{
		// Example: a message height of 40, name height of 10 and abuse label height of 8 give 40 +
		// (10 + 8) × 2 = 76. The row is never shorter than the data holder, so a 90-high holder
		// keeps it at 90.
		float dataHeight = _messageHeight + (wallLogic.userNameRef.preferredHeight + wallLogic.abuseLabelRef.preferredHeight) * 2;
		BridgeDebug.Log(tracePrefix + "DataHeight set to [" + dataHeight + "]");
        rowLe.minHeight = dataHeight > dataHolderRt.sizeDelta.y ? dataHeight : dataHolderRt.sizeDelta.y;
    }

	private void SetReportHeight()
	{
		// Sizes the first Image found on the report button or its children to the abuse label's
		// height.
		reportBtn.GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(0, wallLogic.abuseLabelRef.preferredHeight);
	}

	private void CheckDelete()
	{
		if(comment.Publisher.UserID != ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
		{
			BridgeDebug.Log(tracePrefix + "User id [" + ConnectionHelper<UserHelper>.Instance.userInfo.UserID + "] not equal to comment userId [" + comment.Publisher.UserID +"]. Deactivating delete button.");
			deleteBtn.SetActive(false);
		}
	}

	private void CheckReport()
	{
		SetReportHeight();
		if(comment.Publisher.UserID == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
		{
			BridgeDebug.Log(tracePrefix + "User id [" + ConnectionHelper<UserHelper>.Instance.userInfo.UserID + "] equal to comment userId [" + comment.Publisher.UserID +"]. Deactivating report button.");
			reportBtn.SetActive(false);
		}
	}

	public void DeleteComment()
	{
		// The row's own GameObject is passed along with the comment, so the wall logic receives
		// both.
		wallLogic.DeleteComment(comment, gameObject);
	}

	public void ReportAbuse()
	{
		wallLogic.ReportComment(comment);
	}

	public void showPopupProfile()
	{
		PopupManager.Instance.showPopupProfile(comment.Publisher.UserID, null);
	}
}
