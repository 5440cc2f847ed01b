/*
 * Shows points as text, with a plus sign before positive values.
 */
using UnityEngine;
using TMPro;

public class MasterHandPoints : MonoBehaviour
{
    public TextMeshProUGUI pointsText;

    public void SetPoints(int points)
    {
        pointsText.text = (points > 0 ? "+" : string.Empty) + points;
    }
}
