/*
 * Shows a master-points number. Every load path ends in SetMasterPoints, which writes the text,
 * scales its font through FontSize by the given percentage, then resizes the background.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa.ConnectionManager;
using TMPro;

public class MasterPointsController : MonoBehaviour
{
    public TextMeshProUGUI pointsText;
    public SwitchBgResize pointsBackground;

    private void Start()
    {
        pointsBackground.UpdateSize(false);
    }

    public void LoadMasterPoints(float _percentage = 1)
    {
        // Reads the current user's stored points instead of taking a value.
        SetMasterPoints(ConnectionHelper<UserHelper>.Instance.userInfo.MasterPoints, _percentage);
    }

    public void LoadBestMasterPoints(float _percentage = 1)
    {
        SetMasterPoints(ConnectionHelper<UserHelper>.Instance.userInfo.BestScore.BestMasterPoints, _percentage);
    }

    public void LoadMasterPoints(int _points, float _percentage = 1)
    {
        SetMasterPoints(_points, _percentage);
    }

    private void SetMasterPoints(int _points, float _percentage)
    {
        pointsText.text = _points.ToString();
        pointsText.GetComponent<FontSize>().AlterFontSize(_percentage);
        pointsBackground.UpdateSize(false);
    }
}
