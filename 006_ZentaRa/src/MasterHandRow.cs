using System;
using FenroTor;
using FenroTor.Definitions;
using FenroTor.Functions;
using FenroTor.Localization;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Values;
using ZentaRa;
using ZentaRa.Bidding;
using ZentaRa.ConnectionManager;
using ZentaRa.Utilities;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using TMPro;
using ZentaRa.Model;
using ZentaRa.Client;
using UnityEngine.SocialPlatforms;
using ZentaRa.Bidding.ExtendedModel;
#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif

public class MasterHandRow : MonoBehaviour
{
    public TextMeshProUGUI contractText;
    public TextMeshProUGUI declarerText;
    public TextMeshProUGUI resultText;
    public TextMeshProUGUI statusText;
    public Image background;

    private RectTransform rowRT;
    public int idDeal { get { return _idDeal; } }
    private int _idDeal;
    private DealMM _dealMM;
    private string userName;
    bool reviewEnabled = false;
    private bool alterFontSize = false;
    public bool ReviewEnabled
    {
        set { reviewEnabled = value; }
    }
    private ReviewHandLogic reviewLogic;
    private GameObject chatHolder;

    void Update()
    {
        if (alterFontSize){
            AlterFontSize();
            alterFontSize = false;
        }
    }
    private void Awake()
    {
        reviewLogic = GameObject.Find("ReviewHand").GetComponent<ReviewHandLogic>();
        chatHolder = GameObject.Find("chatHolder");
        rowRT = this.GetComponent<RectTransform>();
    }


    void Start()
    {
        InitLayout();
        
    }

    private void InitLayout()
    {
        background.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Bidding/bidcardSlicedBackground");
    }

    public void SetData(DealMM dealMM, string _userName)
    {
        ZentaRa.Debug.Log("SetData");
        _dealMM = dealMM;
        Deal deal = _dealMM.deal;
        _idDeal = deal.getId();
        userName = _userName;

        Contract contractDTO = deal.getContract();

        if (deal.getContract().isPass())
        {
            statusText.text = "PASS";
            statusText.color = Colors.bidcardSpecialBackgroundColors[Special.PASS];
            statusText.color = Colors.vulnerabilityColors[false];

            contractText.gameObject.SetActive(false);
            declarerText.gameObject.SetActive(false);
            resultText.gameObject.SetActive(false);
            statusText.gameObject.SetActive(true);
        }
        else
        {

            contractText.text = "<b><color=#" + Colors.RgbToHex(Colors.bidSuitColors32[deal.getContract().getSuit()]) + ">" + deal.getContract().getValueContract() + "</color></b>";
            contractText.text += "<sprite=" + Tools.Atlas.BidSuitContractToAtlasId(deal.getContract().getSuit()) + ">"; //Simbolo de palo
            if (deal.getContract().isDouble())
            {
                contractText.text += "<sprite=" + Tools.Atlas.DoubleToAtlasId() + ">"; //Simbolo de "double"
            }
            else if (deal.getContract().isReDouble())
            {
                contractText.text += "<sprite=" + Tools.Atlas.RedoubleToAtlasId() + ">"; //Simbolo de "redouble"
            }


            contractText.gameObject.SetActive(true);

            string declarerHex = Colors.RgbToHex(GameUtils.Values.vulnerabilityColors[Utils.isVul(deal.getVulnerability(), deal.getDeclarer())]);
            declarerText.text = "<b><color=#" + declarerHex + ">" + deal.getDeclarer().ToString() + "</color></b>";
            declarerText.gameObject.SetActive(true);

            int result = 0;
            result = deal.getResult() - (deal.getContract().getValueContract() + 6);
            if (result < 0)
            {
                resultText.text = result.ToString();
            }
            else if (result > 0)
            {
                resultText.text = "<color=#000000>+" + result + "</color>";
            }
            else
            {
                resultText.text = "<color=#000000>" + "=" + "</color>";
            }
            
            resultText.gameObject.SetActive(true);

            statusText.gameObject.SetActive(false);

            if (deal.getContract().isDouble() || deal.getContract().isReDouble())
                alterFontSize = true;
        }
    }

    public void SetStatusMessage(DealMM dealMM)
    {
        _dealMM = dealMM;
        DealMMStatus status = _dealMM.status;
        contractText.gameObject.SetActive(false);
        declarerText.gameObject.SetActive(false);
        resultText.gameObject.SetActive(false);

        switch (status)
        {
            case DealMMStatus.bidding:
                statusText.text = LocalizationManager.instance.GetTextValue("lobby.Master.Bidding");
                break;

            case DealMMStatus.cardPlay:
                statusText.text = LocalizationManager.instance.GetTextValue("lobby.Master.Playing");
                break;

            case DealMMStatus.completed:
                statusText.text = LocalizationManager.instance.GetTextValue("lobby.Master.Completed");
                break;

            case DealMMStatus.notPlayed:
                statusText.text = LocalizationManager.instance.GetTextValue("lobby.Master.NotPlayed");
                break;
            default:
                throw new System.Exception("This status doesnt exist");
        }

        statusText.gameObject.SetActive(true);
    }

    private void AlterFontSize()
    {
        contractText.GetComponent<FontSize>().AlterFontSize(0.8f);
        declarerText.GetComponent<FontSize>().AlterFontSize(0.8f);
        resultText.GetComponent<FontSize>().AlterFontSize(0.8f);

        declarerText.GetComponent<RectTransform>().anchorMax = new Vector2(0.75f, 1.0f);
        declarerText.GetComponent<RectTransform>().anchorMin = new Vector2(0.6f, 0.0f);
    }

    public void ReviewHand()
    {
        if (reviewEnabled && reviewLogic != null)
        {
            SoundManager.Instance.PlaySound(Sound.Tap);
            Animations.BtnPress(rowRT, () =>
            {
                PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);
                try
                {
                    NotificationsMasterManager.Instance.ShowSendMessage(false);
                    if (chatHolder != null)
                        chatHolder.GetComponent<ChatBtn>().ShowChatButton(false, 0, true);
                }
                catch (Exception ex)
                {
                    ZentaRa.Debug.LogError("Error " + ex);
                }

                
                reviewLogic.Init(_dealMM.deal,-1);

                reviewLogic.LoadReview(-1, userName, -1, -1, false, false);
             
            });
        }
    }
}
