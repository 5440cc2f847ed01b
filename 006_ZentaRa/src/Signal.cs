using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using ZentaRa.Model;

public class Signal : MonoBehaviour
{
	public Image signalImg;
	public Image arrowImg;
	public GameObject helpHolder;
	public TMPro.TextMeshProUGUI helpTxt;
	public Position position;
	private bool helpLoaded = false;

	public bool HelpLoaded // Return if help is loaded
	{
		get
		{
			return helpLoaded;
		}
	}

	private void Awake()
	{ // We make sure help is marked as not loaded when signal is instantiated
		helpLoaded = false;
	}

	// This method is used when Signal gets instantiated
	public void InitSignal(Position _position, float _height, float _width)
	{
		position = _position; // We keep reference of Position
		ZentaRa.Debug.Log("help position is " + position.ToString());
		// The image's LayoutElement sets its size, so the parent layout group sizes the signal
		// from these values.
		signalImg.GetComponent<LayoutElement>().preferredHeight = _height;
		signalImg.GetComponent<LayoutElement>().preferredWidth = _width;
		// North and South stack the icon and help vertically, East and West side by side. The
		// layout group is added here at run time, so this should run only once per object.
		if (_position == Position.N || _position == Position.S)
		{ // If signal is for North and South, we add Vertical LayoutGroup, and adjust other things to keep it looking good
			VerticalLayoutGroup vLayout = gameObject.AddComponent<VerticalLayoutGroup>();
			vLayout.childForceExpandHeight = false;
			vLayout.childForceExpandWidth = false;
			// With a vertical stack the help strip is a fifth of the icon's height and as wide as
			// it; sideways it is as tall as the icon and about a third as wide.
			helpHolder.GetComponent<LayoutElement>().preferredHeight = _height * 0.2f;
			helpHolder.GetComponent<LayoutElement>().preferredWidth = _width;
		}
		else
		{ // If signal is for East and West, we add Horizontal LayoutGroup, and adjust other things to keep it looking good
			HorizontalLayoutGroup hLayout = gameObject.AddComponent<HorizontalLayoutGroup>();
			hLayout.childForceExpandHeight = false;
			hLayout.childForceExpandWidth = false;
			helpHolder.GetComponent<LayoutElement>().preferredHeight = _height;
			helpHolder.GetComponent<LayoutElement>().preferredWidth = _width * 0.35f;
			// Sideways signals move the arrow and text near the top of the help area and turn the
			// arrow half a turn so it points back at the icon.
			arrowImg.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.9f);
			arrowImg.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.75f);
			arrowImg.GetComponent<RectTransform>().rotation = Quaternion.Euler(0f, 0f, 180f);
			helpTxt.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.9f);
			helpTxt.GetComponent<RectTransform>().anchorMin = new Vector2(0.75f, 0.75f);
		}
	}

	// This method sets the sprity for the divider
	public void SetSignalDivider(Position _position)
	{
		signalImg.sprite = Resources.Load<Sprite>("Sprites/Common/Container/imgContainerBg-center");
		signalImg.preserveAspect = false;
		if (_position == Position.N || _position == Position.S)
		{ // If signal is for North and South, we are going to make it ellongated vertically
			// For a 40x60 icon on North or South this gives 66 high by 1.5 wide.
			signalImg.GetComponent<LayoutElement>().preferredHeight = signalImg.GetComponent<LayoutElement>().preferredHeight * 1.1f;
			signalImg.GetComponent<LayoutElement>().preferredWidth = signalImg.GetComponent<LayoutElement>().preferredWidth * 0.025f;
			// This scales the divider width a second time, so the help strip ends up far narrower
			// than the divider.
			helpHolder.GetComponent<LayoutElement>().preferredWidth = signalImg.GetComponent<LayoutElement>().preferredWidth * 0.025f;
		}
		else
		{ // If signal is for East and West, we are going to make it ellongated horizontally
			signalImg.GetComponent<LayoutElement>().preferredHeight = signalImg.GetComponent<LayoutElement>().preferredHeight * 0.025f;
			signalImg.GetComponent<LayoutElement>().preferredWidth = signalImg.GetComponent<LayoutElement>().preferredWidth * 1.2f;
			helpHolder.GetComponent<LayoutElement>().preferredHeight = signalImg.GetComponent<LayoutElement>().preferredHeight * 0.025f;
		}
	}

	// This method sets signal without paying attention to suit
	public void SetSignal(Sprite _signalSprite, Signalling _signal)
	{
		signalImg.sprite = _signalSprite; // We set it's sprite

		// We get signal's help description path
		bool isIsAHighestCard = false;
		// Stays empty for signals with no case below.
		string _help = string.Empty;
		switch (_signal)
		{
			case Signalling.Odd:
				_help = "help.Play.Odd";
				break;
			case Signalling.Even:
				_help = "help.Play.Even";
				break;
			case Signalling.Like:
				_help = "help.Play.Like";
				break;
			case Signalling.Dislike:
				_help = "help.Play.Dislike";
				break;
			case Signalling.Sequence:
				_help = "help.Play.Sequence";
				break;
			case Signalling.SecondBest:
				_help = "help.Play.Second";
				isIsAHighestCard = true;
				break;
			case Signalling.ThirdBest:
				_help = "help.Play.Third";
				isIsAHighestCard = true;
				break;
			case Signalling.FourthBest:
				_help = "help.Play.Fourth";
				isIsAHighestCard = true;
				break;
			case Signalling.FifthBest:
				_help = "help.Play.Fifth";
				isIsAHighestCard = true;
				break;
			case Signalling.Doubleton:
				_help = "help.Play.Doubleton";
				break;
			case Signalling.Singleton:
			// All singleton variants share one help text.
			case Signalling.SingletonC:
			case Signalling.SingletonD:
			case Signalling.SingletonH:
			case Signalling.SingletonS:
				_help = "help.Play.Singleton";
				break;
			case Signalling.PartnerSuit:
				_help = "help.Play.Partner";
				break;
		}
		helpTxt.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue(_help).ToUpper(); // We get the text from signal's help and we display it

		// Card-position signals get a second localized phrase appended after a space, both in
		// upper case.
		if (isIsAHighestCard) // We just add information for when it's a signalling for highest card
		{
			helpTxt.text += " " + FenroTor.Localization.LocalizationManager.instance.GetTextValue("help.Play.HighestCard").ToUpper();
		}
	}

	// This method sets signal paying attention to suit
	public void SetSignal(Sprite _signalSprite, Signalling _signal, Suit _signalSuit)
	{
		signalImg.sprite = _signalSprite; // We set it's sprite

		// We get signal's help description path
		bool isIsAHighestCard = false;
		string _help = string.Empty;
		switch (_signal)
		{
			case Signalling.Odd:
				_help = "help.Play.Odd";
				break;
			case Signalling.Even:
				_help = "help.Play.Even";
				break;
			case Signalling.Like:
				_help = "help.Play.Like";
				break;
			case Signalling.Dislike:
				_help = "help.Play.Dislike";
				break;
			case Signalling.Sequence:
				_help = "help.Play.Sequence";
				break;
			case Signalling.SecondBest:
				_help = "help.Play.Second";
				isIsAHighestCard = true;
				break;
			case Signalling.ThirdBest:
				_help = "help.Play.Third";
				isIsAHighestCard = true;
				break;
			case Signalling.FourthBest:
				_help = "help.Play.Fourth";
				isIsAHighestCard = true;
				break;
			case Signalling.FifthBest:
				_help = "help.Play.Fifth";
				isIsAHighestCard = true;
				break;
			case Signalling.Doubleton:
				_help = "help.Play.Doubleton";
				break;
			case Signalling.Singleton:
			case Signalling.SingletonC:
			case Signalling.SingletonD:
			case Signalling.SingletonH:
			case Signalling.SingletonS:
				_help = "help.Play.Singleton";
				break;
			case Signalling.PartnerSuit:
				_help = "help.Play.Partner";
				break;
		}
		helpTxt.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue(_help).ToUpper(); // We get the text from signal's help and we display it

		if (isIsAHighestCard) // We just add information for when it's a signalling for highest card
		{
			helpTxt.text += " " + FenroTor.Localization.LocalizationManager.instance.GetTextValue("help.Play.HighestCard").ToUpper();
		}
	}

	public Image GetSignalImg()
	{ // This method returns Signal's Image
		return signalImg;
	}

	/// <summary>
	/// Toggles the help. Opening it first closes any open help on sibling signals, so one help at
	/// most shows per holder.
	/// </summary>
	public void LoadHelp()
	{ // This method opens and closes signal's help
		if (!helpLoaded)
		{ // If it's not loaded, we check if any signals are loaded, calling their LoadHelp() method
			// Every sibling must carry a Signal component, or GetComponent returns null here.
			for (int i = 0; i < transform.parent.childCount; i++)
			{
				Signal sTemp = transform.parent.GetChild(i).GetComponent<Signal>();
				if (sTemp.HelpLoaded)
				{
					sTemp.LoadHelp();
				}
			}
			// Help text is aligned toward the side of the table the signal sits on, judged from
			// its world x.
			SetHelpAlignment(GetSide("x")); // We set help's alignment
			// Only East and West move the help vertically; North and South keep the anchors set in
			// InitSignal.
			if (position == Position.E)
			{ // We then set help's position
				SetHelpPosition(GetSide("y"));
				ZentaRa.Debug.Log("help position is in heigth " + position.ToString());
			}
			else if (position == Position.W)
			{
				SetHelpPosition(GetSide("y"));
				ZentaRa.Debug.Log("help position is in heigth " + position.ToString());
			}
			else
			{
				ZentaRa.Debug.Log("No deja calcular altura");
			}
			arrowImg.gameObject.SetActive(true);
			helpTxt.gameObject.SetActive(true);
		}
		else
		{ // If help is loaded, we turn it off
			arrowImg.gameObject.SetActive(false);
			helpTxt.gameObject.SetActive(false);
		}
		// The flag flips after both branches, so it always matches whether the arrow and text are
		// shown.
		helpLoaded = !helpLoaded;
	}

	// 0 means center, -1 means left, 1 means right
	private int GetSide(string _axis)
	{
		if (_axis == "x")
		{
			if (System.Math.Round(transform.position.x, 3) < 0d)
			{
				return -1;
			}
			else if (System.Math.Round(transform.position.x, 3) > 0d)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		else if (_axis == "y")
		{
			if (System.Math.Round(transform.position.y, 3) < 0d)
			{
				return -1;
			}
			else if (System.Math.Round(transform.position.y, 3) > 0d)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			// Any axis other than "x" or "y" counts as centred.
			return 0;
		}
	}

	// Setting help's alignment
	private void SetHelpAlignment(int _alignment)
	{
		if (_alignment == -1)
		{
			helpTxt.alignment = TMPro.TextAlignmentOptions.TopLeft;
		}
		else if (_alignment == 1)
		{
			helpTxt.alignment = TMPro.TextAlignmentOptions.TopRight;
		}
		else if (_alignment == 0)
		{
			helpTxt.alignment = TMPro.TextAlignmentOptions.Center;
		}
	}

	// Setting help's position based on Signal's location in table
	private void SetHelpPosition(int _alignment)
	{
		// A signal in the lower half or on the centre line gets the help moved low in its area;
		// otherwise the anchors from InitSignal stay.
		if (_alignment == -1 || _alignment == 0)
		{
			arrowImg.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.25f);
			arrowImg.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.1f);
			helpTxt.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.25f);
			helpTxt.GetComponent<RectTransform>().anchorMin = new Vector2(0.75f, 0.1f);
		}

		// Alignment is reset to midline on the left or right; a signal centred on x keeps what
		// SetHelpAlignment set.
		int alignment = GetSide("x");
		if (alignment == -1)
		{
			helpTxt.alignment = TMPro.TextAlignmentOptions.MidlineLeft;
		}
		else if (alignment == 1)
		{
			helpTxt.alignment = TMPro.TextAlignmentOptions.MidlineRight;
		}
	}
}
