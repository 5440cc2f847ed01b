using UnityEngine;
using System.Collections;
using System.Linq;
using ZentaRa.Utilities;
using ZentaRa.Model;
using DG.Tweening;
using TMPro;
using FenroTor.Localization;
using FenroTor.Sound;

/// \brief This class handles the trick counter bar of the card play scene
///
/// Card play counterpart of LearningDataBar
///
public class DataBar : MonoBehaviour
{
    private const string tracePrefix = "[DATABAR] - ";

    #region UNITY_OBJECTS_REFERENCES
    /// \brief the surrender/claim button, shaken when it can't be used
    public RectTransform btnSurrenderClaim = null;

    // The declarer's contract card on the table
    private GameObject contractFulfillGO = null;

    /// \brief the over/under tricks indicator, placed under the contract
    public RectTransform overUnderTrickRT = null;

    /// \brief The object that keeps the win/lose counter and the contract marks under
    public GameObject handWinLoseHolder = null;

    public TextMeshProUGUI labelNS = null;
    public TextMeshProUGUI labelEW = null;

    /// \brief tricks won by NS
    public TextMeshProUGUI winNS = null;

    /// \brief tricks won by EW
    public TextMeshProUGUI winEW = null;
    #endregion

    private bool contractFulfilled = false;

    ZentaRa.Play.Play Play
    {
        get { return PlayManagerRefs.playManager.Play; }
    }

    Position Declarer
    {
        get { return PlayManagerRefs.playManager.Declarer; }
    }

    void Awake()
    {
        contractFulfilled = false;

        LocalizatePositionLabels();
    }

    private void LocalizatePositionLabels()
    {
        labelNS.text = LocalizationManager.instance.GetTextValue("bid.North").Substring(0, 1) + LocalizationManager.instance.GetTextValue("bid.South").Substring(0, 1);
        labelEW.text = LocalizationManager.instance.GetTextValue("bid.East").Substring(0, 1) + LocalizationManager.instance.GetTextValue("bid.West").Substring(0, 1);
    }

    /// \brief Places the over/under indicator under the contract card and shows the bar
    public void initTrickWinLose(GameObject _tableContract)
    {
        contractFulfillGO = _tableContract;

        overUnderTrickRT.anchoredPosition = (Vector2)PlayManagerRefs.tableManager.bidHolder.transform.InverseTransformPoint(_tableContract.GetComponent<RectTransform>().position) + new Vector2(overUnderTrickRT.rect.width / 2, overUnderTrickRT.rect.height / 2);

        handWinLoseHolder.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
    }

    /// \brief Marks the last collected trick after _delay: full height for NS, half for EW,
    /// then the counters, the contract made and the over/under tricks
    public IEnumerator updateTrickWinLose(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        Trick lastTrick = Play.allPlayedTricks().Last();
        int tNS = Play.numWinTricks(Position.N);
        int tEW = Play.numWinTricks(Position.E);

        RectTransform actualTrick = handWinLoseHolder.transform.FindChild("imgTrick" + (tNS + tEW)).GetComponent<RectTransform>();
        if (lastTrick.Winner == Position.N || lastTrick.Winner == Position.S)
            actualTrick.DOScaleY(1.0f, 0.35f).SetEase(Ease.OutBounce);
        else
            actualTrick.DOScaleY(0.5f, 0.35f).SetEase(Ease.OutBounce);

        winNS.text = tNS.ToString();
        winEW.text = tEW.ToString();

        int tricksToGo = PlayManagerRefs.playManager.Contract.getValueContract() + 6;

        if (!contractFulfilled && Play.numWinTricks(Declarer) == tricksToGo)
        {
            StartCoroutine(ContractFulfill());
        }
        else
        {
            StartCoroutine(TrickUnderOver(tricksToGo, Utils.isTeam(lastTrick.Winner, Declarer)));
        }
    }

    private IEnumerator ContractFulfill()
    {
        contractFulfilled = true;

        yield return new WaitForSeconds(0.5f);

        SoundManager.Instance.PlaySound(Sound.ContractFullfill);

        contractFulfillGO.transform.DOScale(contractFulfillGO.transform.localScale + new Vector3(0.25f, 0.25f, 0.25f), 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine);
    }

    private IEnumerator TrickUnderOver(int _tricksToGo, bool _declarerTeamWinner)
    {
        TextMeshProUGUI txtOUT = handWinLoseHolder.GetComponent<TextMeshProUGUI>();
        bool showCounter = false;

        if (_declarerTeamWinner && Play.numWinTricks(Declarer) > _tricksToGo)
        {
            SoundManager.Instance.PlaySound(Sound.PlusOne);
            txtOUT.text = "+" + (Play.numWinTricks(Declarer) - _tricksToGo);
            showCounter = true;
        }
        else if (!_declarerTeamWinner && Play.numWinTricks(Utils.nextPlayer(Declarer)) > (13 - _tricksToGo))
        {
            SoundManager.Instance.PlaySound(Sound.MinusOne);
            txtOUT.text = (13 - _tricksToGo - Play.numWinTricks(Utils.nextPlayer(Declarer))).ToString();
            showCounter = true;
        }

        if (showCounter)
        {
            txtOUT.DOScale(1.0f, 0.35f);
            txtOUT.DOFade(1.0f, 0.35f);
            yield return new WaitForSeconds(0.5f);
            txtOUT.DOScale(0.0f, 0.35f);
            txtOUT.DOFade(0.0f, 0.35f);
        }
    }
}
