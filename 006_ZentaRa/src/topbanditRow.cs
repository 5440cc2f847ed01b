/*
 * Fills one leaderboard row from a UserInfo. It sets a badge from the avatar and master points, a
 * one-based position, the full name and an alternating background, and makes the row bold when it
 * belongs to the signed-in user. The scrolling list calls SetHeight when the row is created and
 * SetData each time the row is reused, so every visible value comes from the latest SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;

public class TopBanditRow : MonoBehaviour
{
    private const string tracePrefix = "[TOPBANDIT ROW] - ";

    public LayoutElement rowLe;
    public Image rowBg;

    //init elements
    public UserBadgeRangeController userBadgeRange;
    public TextMeshProUGUI positionText, nameText;

    /// <summary>
    /// Kept so the owner check and the profile popup use the row's current user.
    /// </summary>
    private int userId;

    public void SetHeight(float _height)
    {
        rowLe.minHeight = _height;
    }

    public void SetData(int _rowId, UserInfo _userInfo)
    {
        userId = _userInfo.UserID;
        // Avatar ids -1 and 0 fall back to 1: AvatarID 0 shows avatar 1, while AvatarID 5 stays 5.
        userBadgeRange.SetData(_userInfo.AvatarID == -1 || _userInfo.AvatarID == 0 ? 1 : _userInfo.AvatarID, _userInfo.MasterPoints);
        // Row indices are zero-based, so row 0 shows position 1.
        positionText.text = (_rowId + 1).ToString();
        nameText.text = _userInfo.Name + " " + _userInfo.Surname;
        // The background is shown only on odd rows (1, 3, 5…), which gives alternating stripes.
        rowBg.gameObject.SetActive(_rowId % 2 == 0 ? false : true);

        // This runs on every SetData, so a recycled row loses the highlight left by its previous
        // user.
        SetRowAsOwned(UserOwnsRow());
    }

    private bool UserOwnsRow()
    {
        return userId == ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
    }

    private void SetRowAsOwned(bool _owned = true)
    {
        // Owned rows get a ColorManager added if one is missing. Other rows have it removed and
        // their text reset to black at normal weight, so styling does not carry over between
        // reused rows.
        ColorManager positionTextCm = positionText.GetComponent<ColorManager>();
        ColorManager nameTextCm = nameText.GetComponent<ColorManager>();

        if (_owned)
        {
            if (positionTextCm == null)
            {
                positionText.gameObject.AddComponent<ColorManager>();
            }
            if (nameTextCm == null)
            {
                nameText.gameObject.AddComponent<ColorManager>();
            }

            positionText.fontStyle = FontStyles.Bold;
            nameText.fontStyle = FontStyles.Bold;
        }
        else
        {
            if (positionTextCm != null)
            {
                Destroy(positionTextCm);
            }
            if (nameTextCm != null)
            {
                Destroy(nameTextCm);
            }

            positionText.color = Color.black;
            nameText.color = Color.black;
            positionText.fontStyle = FontStyles.Normal;
            nameText.fontStyle = FontStyles.Normal;
        }
    }

    public void ShowPopupProfile()
    {
        PopupManager.Instance.showPopupProfile(userId);
    }
}
