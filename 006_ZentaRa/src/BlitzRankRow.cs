using UnityEngine;
using TMPro;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;

/// <summary>
/// A ranking row that adds a score label to the shared RankRow layout.
/// </summary>
public class BlitzRankRow : RankRow {
    public TextMeshProUGUI scoreTxt;

    private int score;

    /// <summary>
    /// Give to the object the correct informations
    /// </summary>
    /// <param name="_blitzRank">Rank data of the user</param>
    /// <param name="_idRow">Id row</param>
    public void SetData(BlitzRank _blitzRank, int _idRow)
    {
        // The score is stored first because Draw reads it.
        score = _blitzRank.Score;

        SetData(_idRow, _blitzRank.IDUser, _blitzRank.UserName, _blitzRank.AvatarID, _blitzRank.MasterPoints, _blitzRank.Position);

        Draw();
    }

    /// <summary>
    /// Give to the object the correct informations when there is not rank
    /// </summary>
    /// <param name="_idUser">Id user</param>
    /// <param name="_idRow">Id row</param>
    public void SetData(int _idUser, int _idRow)
    {
        // Placeholder row: the name is the row number, avatar 1, master points 1000, and the
        // position equals the row index.
        score = 0;

        SetData(_idRow, _idUser, _idRow.ToString(), 1, 1000, _idRow);

        Draw();
    }

    /// <summary>
    /// This function set the style of each text and sprite and finally active the object
    /// </summary>
    private void Draw()
    {
        scoreTxt.text = score.ToString();

        base.Draw();

        // Ownership styling is re-applied on every draw because recycled rows switch between
        // users.
        SetRowAsOwned(UserOwnsRow());

        AlterRowLabelsSpacing ();
    }

    /// <summary>
    /// Changes the owned status of the point label
    /// </summary>
    /// <param name="_owned">Owned</param>
    private void SetRowAsOwned(bool _owned = true)
    {
        ColorManager _colorManager = scoreTxt.GetComponent<ColorManager>();

        if (_owned)
        {
            // A ColorManager is added only once, and its presence carries the owned colouring.
            if (_colorManager == null)
            {
                scoreTxt.gameObject.AddComponent<ColorManager>();
            }

            scoreTxt.fontStyle = FontStyles.Bold;
        }
        else
        {
            // For other users it is removed and the colour is reset to black, so a recycled row
            // loses the owned look.
            if (_colorManager != null)
            {
                Destroy(_colorManager);
            }

            scoreTxt.color = Color.black;
            scoreTxt.fontStyle = FontStyles.Normal;
        }

        base.SetRowAsOwned(_owned);
    }

    /// <summary>
    /// Alter the row labels spacing to better fit on each language
    /// </summary>
    private void AlterRowLabelsSpacing()
    {
        // scoreTxt must carry a FontSize component.
        scoreTxt.GetComponent<FontSize>().AlterCharSpacing();

        // Alter the other labels
        base.AlterRowLabelsSpacing();
    }
}
