/*
 * Base behaviour for one row of a ranked result list. Subclasses call SetData to store a user's
 * row index, id, name, avatar, master points and position, then call Draw to push these into the
 * badge and the text labels. UserOwnsRow compares the stored id with the current user info's
 * UserID, so a subclass can bold that row with SetRowAsOwned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZentaRa.ConnectionManager;
using ZentaRa;

public class ResultRow : MonoBehaviour
{
    public LayoutElement rowLE;
    public Image backgroundImg;
    public UserBadgeRangeController userBadgeRange;
    public TextMeshProUGUI positionTxt, nameTxt;

    private const string pathSprites = "Sprites/Common/BadgesSmall/";

    private int rowId, userId, userAvatarId, userMasterPoints, position;
    private string userName;

    public void SetHeight(float _height)
    {
        // The row's layout height is set through its minimum height.
        rowLE.minHeight = _height;
    }

    protected void SetData(int _rowId, int _userId, string _userName, int _avatarId, int _userMasterPoints, int _position)
    {
        rowId = _rowId;
        userId = _userId;
        userName = _userName;
        userAvatarId = _avatarId;
        userMasterPoints = _userMasterPoints;
        position = _position;
    }

    protected void Draw()
    {
        userBadgeRange.SetData(userAvatarId, userMasterPoints);
        positionTxt.text = position.ToString();
        nameTxt.text = userName;
        // Even row indices hide the background and odd ones show it, giving striped rows: rowId 3
        // shows its background, rowId 4 does not.
        backgroundImg.enabled = rowId % 2 == 0 ? false : true;
    }

    public void ShowPopupProfile()
    {
        PopupManager.Instance.showPopupProfile(userId);
    }

    protected bool UserOwnsRow()
    {
        return userId == ZentaRa.ConnectionManager.ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
    }

    protected void SetRowAsOwned()
    {
        positionTxt.gameObject.AddComponent<ColorManager>();
        nameTxt.gameObject.AddComponent<ColorManager>();
        positionTxt.fontStyle = FontStyles.Bold;
        nameTxt.fontStyle = FontStyles.Bold;
    }

    protected void AlterRowLabelsSpacing()
    {
        positionTxt.GetComponent<FontSize>().AlterCharSpacing();
    }
}
