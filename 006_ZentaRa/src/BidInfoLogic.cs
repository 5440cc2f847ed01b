using System;
using System.Collections.Generic;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using System.Text;
using System.Linq;
using TMPro;

using ZentaRa;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Bidding;
using ZentaRa.Play;
using DG.Tweening;
using ZentaRa.ConnectionManager;
using FenroTor.Sound;

/// <summary>
/// Clase que representa el comportamiento del panel de información de la puja.
/// </summary>
public partial class BidInfoLogic : MonoBehaviour, IConnectionCallback {

    /// <summary>
    /// Puja cuya información se quiere mostrar.
    /// </summary>
    private ZentaRa.Bidding.ExtendedModel.BidCard bidcard;

    /// <summary>
    /// Puja especial a mostrar información.
    /// </summary>
    private Special specialcard;

    /// <summary>
    /// Objeto que contiene la información de la puja ampliada.
    /// </summary>
    public GameObject bidinfoDataHolder;

    public GameObject bidinfoMiniDataHolder;

    public GameObject rangeRef;

    /// <summary>
    /// Sprite del fondo del panel de puja cuyo palo es fitted.
    /// </summary>
    private Sprite fittedSuitSprite;

    /// <summary>
    /// Sprite del fondo del panel de puja cuyo palo NO es fitted.
    /// </summary>
    private Sprite noFittedSuitSprite;

    /// <summary>
    /// Determina si el mensaje de información de puja ha sido cargado o no.
    /// </summary>
    private bool bidinfoLoaded;

    /// <summary>
    /// Información de puja obtenida del BiddingManager.
    /// </summary>
    private BoxInfo boxInfoCard;

    /// <summary>
    /// Botón que acepta la puja propuesta y la envía al BiddingManager.
    /// </summary>
    public BidinfoBidcard acceptBidBtn;

    /// <summary>
    /// Botón para cerrar el canvas de información de la puja.
    /// </summary>
    public Button btnCloseBidInfoCanvas;

    /// <summary>
    /// Determina si se ha hecho uso del ayudante y por tanto si se espera a que el mensaje de información se recupere.
    /// </summary>
    private bool bidinfoLoading;

    private List<string> checkedBidInfos;

    public TextMeshProUGUI bidinfoMiniDescTxt;

    public TextMeshProUGUI bidinfoMiniTricksLabel;

    public TextMeshProUGUI bidinfoMiniBonusLabel;

    /// <summary>
    /// Determina la anchura mínima de la información del palo.
    /// </summary>
    private float suitDataMinWidth;

    /// <summary>
    /// Tamaño del string de la información en el palo.
    /// </summary>
    private float suitFontSize;

    /// <summary>
    /// Altura mínima para mostrar la información del palo.
    /// </summary>
    private float imgSuitMinHeight;

    /// <summary>
    /// Anchura mínima para mostrar la información del palo.
    /// </summary>
    private float imgSuitMinWidth;

    /// <summary>
    /// Propiedad que informa de si la información de la puja se ha cargado.
    /// </summary>
    /// <value><c>true</c> si el panel de información se ha cargado; si no <c>false</c>.</value>
    public bool BidinfoLoaded {
        get {
            return bidinfoLoaded;
        }
    }

    /// <summary>
    /// Propiedad que informa de si se ha pedido la información de la puja.
    /// </summary>
    /// <value><c>true</c> si se ha pedido al BiddingManager la información de la puja; si no, <c>false</c>.</value>
    public bool BidinfoLoading
    {
        get
        {
            return bidinfoLoading;
        }

        set
        {
            bidinfoLoading = value;
        }
    }

    void Awake()
    {
        this.fittedSuitSprite = Resources.Load<Sprite>("Sprites/Common/Bidding/suitInfoFittedBg");
        this.noFittedSuitSprite = Resources.Load<Sprite>("Sprites/Common/Bidding/suitInfoBg");
        checkedBidInfos = new List<string>();
        this.bidinfoLoaded = false;
    }

    public void PlayBid()
    {
        this.CloseBidinfo();
        BidManagerRefs.bidboxManager.ReduceBidBtn();

        if (!this.bidcard.IsSpecial)
        {
            BidManagerRefs.bidManager.humanBid(BidManagerRefs.bidManager.bidding.Active.BidBox.BoxCards.Find(x => x.BidSuit == this.bidcard.BidSuit && x.Value == this.bidcard.Value), true);
        }
        else
        {
            BidManagerRefs.bidManager.humanBid(BidManagerRefs.bidManager.bidding.Active.BidBox.BoxCards.Find(x => x.IsSpecial && x.Special == this.bidcard.Special), true);
        }
    }

    public void InitBoxInfoSuit()
    {
        this.acceptBidBtn.SetSize(new Vector2(BidManagerRefs.bidboxManager.playedBidcardSizeRef.rect.height, BidManagerRefs.bidboxManager.playedBidcardSizeRef.rect.height));
        TextMeshProUGUI tmpSuit = this.rangeRef.transform.FindChild("labelRange").GetComponent<TextMeshProUGUI>();
        tmpSuit.ForceMeshUpdate();
        suitFontSize = tmpSuit.fontSize;
        tmpSuit.enableAutoSizing = false;
        
        ZentaRa.Debug.Log("pref values: "+tmpSuit.GetPreferredValues("0-13"));

        RectTransform imgSuit = this.rangeRef.transform.FindChild("rangeSuit").GetComponent<RectTransform>();

        this.suitDataMinWidth = tmpSuit.preferredWidth;

        this.imgSuitMinHeight = imgSuit.rect.size.y;
        this.imgSuitMinWidth = imgSuit.rect.size.x;
        tmpSuit.fontSize = suitFontSize;

        this.bidinfoDataHolder.SetActive(false);
        this.bidinfoDataHolder.GetComponent<CanvasGroup>().alpha = 1;
        ZentaRa.Debug.Log("BoxInfoSuit init values: " + suitDataMinWidth + " : " + tmpSuit.fontSize + " : " + imgSuitMinHeight + " : " + imgSuitMinWidth + " : ");
    }

    public void drawBoxInfoSuit(BoxInfoElement element, string elementContent)
    {
        bool emptySuit = true;
        GameObject ramgeSuit = null;
        switch (element)
        {
            case BoxInfoElement.suit1:
                ramgeSuit = this.bidinfoDataHolder.transform.Find("rangeHolder").Find("rangeScroll").FindChild("range1").gameObject;
                break;

            case BoxInfoElement.suit2:
                ramgeSuit = this.bidinfoDataHolder.transform.Find("rangeHolder").Find("rangeScroll").FindChild("range2").gameObject;
                break;

            case BoxInfoElement.suit3:
                ramgeSuit = this.bidinfoDataHolder.transform.Find("rangeHolder").Find("rangeScroll").FindChild("range3").gameObject;
                break;

            case BoxInfoElement.suit4:
                ramgeSuit = this.bidinfoDataHolder.transform.Find("rangeHolder").Find("rangeScroll").FindChild("range4").gameObject;
                break;

            default:
                break;
        }

        string[] splittedTexts = elementContent.Split('|');
        StringBuilder strbuild = new StringBuilder(50, 10000);

        Sprite suitSprite = Resources.Load<Sprite>("Sprites/Common/Suits/" + splittedTexts[0] + "White");

        ramgeSuit.transform.FindChild("rangeSuit").GetComponent<Image>().sprite = suitSprite;
        LayoutElement le = ramgeSuit.transform.FindChild("rangeSuit").GetComponent<LayoutElement>();
        le.minWidth = this.imgSuitMinWidth;
        le.minHeight = this.imgSuitMinHeight;
        le.preferredWidth = this.imgSuitMinWidth;

        if (!string.IsNullOrEmpty(splittedTexts[1]))
        {
            emptySuit = false;
            strbuild.Append(splittedTexts[1]);
        }
        if (!string.IsNullOrEmpty(splittedTexts[2]))
        {
            ZentaRa.Debug.Log("2 - " + splittedTexts[2]);
            emptySuit = false;
            strbuild.Append(" | ").Append(splittedTexts[2]);
        }
        if (!string.IsNullOrEmpty(splittedTexts[3]))
        {
            ZentaRa.Debug.Log("3 - " + splittedTexts[3]);
            emptySuit = false;
            strbuild.Append(" | ");
            for (int i = 0; i < splittedTexts[3].Length; i++)
            {
                if (splittedTexts[3][i] == 'X')
                {
                    strbuild.Append("<sprite=2>").Append(splittedTexts[3][i + 1]);
                    i++;
                }
            }
        }

        if (!string.IsNullOrEmpty(splittedTexts[4]) && splittedTexts[4].Contains("stopper"))
        {
            strbuild.Append(" <sprite=0>");
            emptySuit = false;
        }
        if (!string.IsNullOrEmpty(splittedTexts[5]) && splittedTexts[5].Contains("control"))
        {
            strbuild.Append("<sprite=1>");
            emptySuit = false;
        }

        if (emptySuit)
        {
            strbuild.Append("?");
        }

        LayoutElement newHeight = ramgeSuit.GetComponent<LayoutElement>();
        newHeight.minHeight = this.imgSuitMinHeight;

        HorizontalLayoutGroup hlg = ramgeSuit.GetComponent<HorizontalLayoutGroup>();
        hlg.enabled = true;
        RectOffset padding = hlg.padding;
        int pad = Convert.ToInt32(this.suitDataMinWidth * 0.1f);
        hlg.padding.right = pad;
        padding.left = pad;

        if (!emptySuit)
        {
            TextMeshProUGUI t = this.rangeRef.GetComponentInChildren<TextMeshProUGUI>();
            t.text = strbuild.ToString();

            t.ForceMeshUpdate();
        }

        rangeRef.GetComponentInChildren<TextMeshProUGUI>().text = strbuild.ToString();
        rangeRef.GetComponentInChildren<TextMeshProUGUI>().ForceMeshUpdate();

        ramgeSuit.transform.FindChild("labelRange").GetComponent<TextMeshProUGUI>().fontSize = suitFontSize;
        ramgeSuit.transform.Find("labelRange").GetComponent<TextMeshProUGUI>().enableWordWrapping = false;
        ramgeSuit.transform.Find("labelRange").GetComponent<LayoutElement>().minHeight = this.imgSuitMinHeight;
        ramgeSuit.transform.Find("labelRange").GetComponent<LayoutElement>().preferredWidth = rangeRef.GetComponentInChildren<TextMeshProUGUI>().preferredWidth+ (rangeRef.GetComponentInChildren<TextMeshProUGUI>().preferredWidth*0.1f);
        ramgeSuit.transform.Find("labelRange").GetComponent<LayoutElement>().minWidth = rangeRef.GetComponentInChildren<TextMeshProUGUI>().preferredWidth + (rangeRef.GetComponentInChildren<TextMeshProUGUI>().preferredWidth * 0.1f);
        ramgeSuit.GetComponentInChildren<TextMeshProUGUI>().text = strbuild.ToString();
        bidinfoDataHolder.transform.Find("rangeHolder").Find("rangeScroll").GetComponent<HorizontalLayoutGroup>().spacing = this.suitDataMinWidth * 0.1f;

        setFittedSuit(ramgeSuit, splittedTexts[splittedTexts.Length - 1].Equals("fitted"));
        ramgeSuit.SetActive(true);
    }

    private void setFittedSuit(GameObject range, bool fitted)
    {

        if (fitted)
        {
            range.GetComponent<Image>().sprite = this.fittedSuitSprite;
        }
        else
        {
            range.GetComponent<Image>().sprite = this.noFittedSuitSprite;
        }
    }

    public void CloseBidinfo()
    {
        BidManagerRefs.bidboxManager.EnableUnselectBidcardButton(true);
        BidManagerRefs.bidTableManager.hideFuerza();
        this.bidinfoLoaded = false;
        this.bidinfoDataHolder.SetActive(false);
        this.btnCloseBidInfoCanvas.interactable = false;
        BidManagerRefs.bidboxManager.gameObject.SetActive(true);
        if (BidManagerRefs.bidManager.bidding.Active != null && BidManagerRefs.bidManager.bidding.Active.Position == Position.S)
        {
            BidManagerRefs.bidboxManager.ShowBidboxNormal();
        }
    }

    public void checkBidInfo(int cardNumber, Position pos, ref bool _alerted, string cardName)
    {
        if (BidManagerRefs.bidTableManager.HelpType == bidHelpType.Unlimited || _alerted)
        {
            if (string.IsNullOrEmpty(cardName))
            {
                this.loadBidInfo(cardNumber, pos);
            }
            else
            {
                this.loadBidInfo(cardName);
            }
        }
        else if (BidManagerRefs.bidTableManager.HelpType != bidHelpType.None)
        {
            if (BidManagerRefs.bidTableManager.HelpNumber > 0)
            {
                if (string.IsNullOrEmpty(cardName))
                {
                    this.loadBidInfo(cardNumber, pos);
                }
                else
                {
                    this.loadBidInfo(cardName);
                }

                _alerted = true;
                if (!DataStorage.God)
                {
                    BidManagerRefs.bidTableManager.UseHelp();
                }
            }
            else if (BidManagerRefs.bidTableManager.HelpNumber == 0)
            {
                BidManagerRefs.bidTableManager.ShakeHelp();
            }
        }

#if UNITY_ANDROID || UNITY_IOS

        Handheld.Vibrate();
#endif
    }

    public void checkBidInfo(string cardName, ref bool _helpUsed) {
        checkBidInfo(-1, Position.S, ref _helpUsed, cardName);
    }
    public void checkBidInfo(int cardNumber, Position pos, ref bool _alerted)
    {
        checkBidInfo(cardNumber, pos, ref _alerted, null);
    }

    public void loadBidInfo(int cardNumber, Position pos)
    {
        this.bidinfoLoading = true;

        ConnectionManagerServer.Manager.addConnection("sendNumber", this, delegate
        {
            System.Console.WriteLine("intento Number...");

            this.boxInfoCard = BidManagerRefs.bidManager.bidding.infoAboutPlayedCard(cardNumber, pos);
        });
    }

    public void loadBidInfo(string cardName)
    {
        checkedBidInfos.Add(cardName);
        boxInfoCard = null;
        this.bidinfoLoading = true;

        ConnectionManagerServer.Manager.addConnection("sendName", this, delegate
        {
            System.Console.WriteLine("intento Name...");

            this.boxInfoCard = BidManagerRefs.bidManager.bidding.infoAboutBoxCard(cardName);
        });
    }

    public void LoadBidinfoMini(string _name)
    {
        bool bonus = false;
        string desc = string.Empty;
        switch (_name)
        {
            case "partialNT":
            case "partialD":
            case "partialC":
            case "partialH":
            case "partialS":
                desc = "7";
                break;
            case "gameNT":
                desc = "9";
                bonus = true;
                break;
            case "gameD":
            case "gameC":
                desc = "11";
                bonus = true;
                break;
            case "gameH":
            case "gameS":
                desc = "10";
                bonus = true;
                break;
            default:
                desc = string.Empty;
                break;
        }
        this.MoveBidInfoMiniLabel(bonus);
        this.bidinfoMiniBonusLabel.gameObject.SetActive(bonus);
        this.bidinfoMiniDescTxt.text = desc;
        this.bidinfoMiniDataHolder.GetComponent<RectTransform>().DOScaleX(1f, 0.25f).OnComplete(() =>
         {
             this.bidinfoMiniDataHolder.GetComponent<Button>().interactable = true;
         });
        this.bidinfoLoaded = true;
    }

    private void MoveBidInfoMiniLabel(bool _up)
    {
        this.bidinfoMiniDescTxt.GetComponent<RectTransform>().anchorMax = new Vector2(1, _up ? 0.85f : 0.75f);
        this.bidinfoMiniDescTxt.GetComponent<RectTransform>().anchorMin = new Vector2(0, _up ? 0.45f : 0.35f);

        this.bidinfoMiniTricksLabel.GetComponent<RectTransform>().anchorMax = new Vector2(1, _up ? 0.45f : 0.35f);
        this.bidinfoMiniTricksLabel.GetComponent<RectTransform>().anchorMin = new Vector2(0, _up ? 0.275f : 0.175f);
    }

    public void CloseBidinfoMini()
    {
        this.bidinfoMiniDataHolder.GetComponent<RectTransform>().DOScaleX(0f, 0.25f).OnComplete(() =>
        {
            this.bidinfoMiniDataHolder.GetComponent<Button>().interactable = false;
            this.bidinfoMiniDescTxt.text = string.Empty;
            this.bidinfoLoaded = false;
        });
    }

    /// <summary>
    /// Determina si ya se ha pedido consejo para la puja actual.
    /// </summary>
    /// <returns><c>true</c> si se ha cargado; si no<c>false</c>.</returns>
    public bool BidinfoMiniLoaded()
    {
        return !string.IsNullOrEmpty(this.bidinfoMiniDescTxt.text);
    }

    public void resetCheckedBidInfos()
    {
        
    }

    #region Metodos de conexión

    /// <summary>
    /// Si estaba cargando la información de puja, se para de cargar.
    /// </summary>
    /// <param name="functionName">Name of the function.</param>
    public void onConnectionSuccess(string functionName)
    {
        bidinfoLoading = false;
        switch (functionName)
        {
            case "sendName":
                this.endLoadBidInfo(true);
                break;
            case "sendNumber":
                this.endLoadBidInfo(false);
                break;
        }
    }

    public void onConnectionError(string functionName, Exception e)
    {
        bidinfoLoading = false;

    }

    public void showLoading(string functionName)
    {
    }

    public void hideLoading(string functionName)
    {
    }
    #endregion

}
