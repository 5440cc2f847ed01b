/*
 * Row in the master ranking list. SetData stores the entry's master points and passes them to the
 * base row's SetData as the row score. Draw then writes the points text and runs the base drawing,
 * ownership styling and label spacing.
 */
using ZentaRa.Client;
using TMPro;
using UnityEngine;

public class MasterRankRow : RankRow
{
    public TextMeshProUGUI masterPointsTxt;

    private int masterPoints;

    public void SetData(MasterRank _masterRank, int _idRow)
    {
        masterPoints = _masterRank.MasterPoints;
        SetData(_idRow, _masterRank.IDUser, _masterRank.UserName, _masterRank.AvatarID, masterPoints, _masterRank.Position);
        Draw();
    }

    void Draw()
    {
        masterPointsTxt.text = masterPoints.ToString();

        base.Draw();

        SetRowAsOwned(UserOwnsRow());

        AlterRowLabelsSpacing();
    }

    /// <summary>
    /// An owned row gets a ColorManager on the points text, added only if one is missing, and bold
    /// text. Otherwise the component is removed and the text is set to plain black, before the base
    /// styling runs.
    /// </summary>
    void SetRowAsOwned(bool _owned = true)
    {
        ColorManager userColor = masterPointsTxt.GetComponent<ColorManager>();
        if (_owned)
        {
            if (userColor == null) masterPointsTxt.gameObject.AddComponent<ColorManager>();
            masterPointsTxt.fontStyle = FontStyles.Bold;
        }
        else
        {
            if (userColor != null) Destroy(userColor);
            masterPointsTxt.color = Color.black;
            masterPointsTxt.fontStyle = FontStyles.Normal;
        }
        base.SetRowAsOwned(_owned);
    }

    void AlterRowLabelsSpacing()
    {
        masterPointsTxt.GetComponent<FontSize>().AlterCharSpacing();
        base.AlterRowLabelsSpacing();
    }
}
