using UnityEngine;
using UnityEngine.UI;
using static FenroTor.Tools;

/// <summary>
/// A user's avatar badge with the icon of the master range the user's points fall in.
/// </summary>
public class UserBadgeRangeController : MonoBehaviour
{
    private const string pathSprites = "Sprites/Common/BadgesSmall/";

    public Image badgeImg;
    public Image rangeIcon;

    /// <summary>
    /// Badge sprites are loaded by id; a missing id falls back to badge 1, as in the profile popup.
    /// </summary>
    public void SetData(int _avatarId, int _masterPoints)
    {
        Sprite spBadge = Resources.Load<Sprite>(pathSprites + "imgBadgeSmall" + _avatarId);
        badgeImg.sprite = spBadge ? spBadge : Resources.Load<Sprite>(pathSprites + "imgBadgeSmall1");
        rangeIcon.sprite = Atlas.MasterPointsToSprite(_masterPoints);
    }
}
