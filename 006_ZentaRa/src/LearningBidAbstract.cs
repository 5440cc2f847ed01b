/*
 * Shows a lesson's bidding history as a grid of bid cards under four compass labels. Awake loads
 * the bid card prefab, which SetBlankSpaces and AddBidcard later copy, and Start turns the labels
 * into initials and sizes every layout from bidRef. SetBlankSpaces pads the grid with invisible
 * cells so the dealer's first bid lands in the dealer's column, and ResetBidAbstract clears those
 * cells along with the cards. ShowBidAbstract tweens the CanvasGroup alpha, which
 * IsBidAbstractVisible reads.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using ZentaRa.Client;
using ZentaRa.Model;
using FenroTor.Localization;
using ZentaRa;
using DG.Tweening;
using ZentaRa.Utilities;
using FenroTor.Values;
using TMPro;
using Debug = ZentaRa.Debug;

public class LearningBidAbstract : MonoBehaviour {

	#region CONST
	private const string tracePrefix = "<b>[LEARN BIDABSTRACT]</b> - ";
	#endregion

	#region ATTRIBUTES
	// Serialized
	public RectTransform bidRef; // Use to know size of the bids bidcards resolution
	public Transform bidHolder; // Bid abstract holder
	/// <summary>
	/// Matched by GameObject name ("Nlabel", "Elabel", …) when localizing and by first letter when
	/// marking vulnerability; InitLayout finds the header and background groups through element 0,
	/// so the array must not be empty.
	/// </summary>
	public TextMeshProUGUI[] positionLabels;
	private GameObject bidcardRef;
	/// <summary>
	/// Holds the scale tween of the latest AddBidcard and is reset to null when it completes, so
	/// non-null means an add animation is still running; each new add overwrites it.
	/// </summary>
	public Tweener addBidcardTweener;
	#endregion

	#region PRIVATE_FUNCTIONS
	private void Awake() {
		// The `as` cast yields null if the asset is missing, and the later Instantiate calls need
		// this prefab.
		bidcardRef = Resources.Load(FenroTor.Paths.prefabsFolder + "Learn/LearnBidcard") as GameObject; // Load prefab
	}

	private void Start() {
		LocalizatePositionLabels();
		InitLayout();
	}

	private void LocalizatePositionLabels() {
		for (int i = 0; i < positionLabels.Length; ++i) {
			// Labels with any other name keep their text.
			switch (positionLabels[i].name) {
				case "Nlabel":
					// Keeps only the first letter, uppercased, so a localized "North" shows "N";
					// Substring needs the value to have at least one character.
					positionLabels[i].text = LocalizationManager.instance.GetTextValue("bid.North").Substring(0, 1).ToUpper();
					break;
				case "Elabel":
					positionLabels[i].text = LocalizationManager.instance.GetTextValue("bid.East").Substring(0, 1).ToUpper();
					break;
				case "Slabel":
					positionLabels[i].text = LocalizationManager.instance.GetTextValue("bid.South").Substring(0, 1).ToUpper();
					break;
				case "Wlabel":
					positionLabels[i].text = LocalizationManager.instance.GetTextValue("bid.West").Substring(0, 1).ToUpper();
					break;
			}
		}
	}
	#endregion

	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// Initializes all necessary layouts for LearningBidAbstract
	/// </summary>
	public void InitLayout() {
		GridLayoutGroup glg_BidHolder = bidHolder.GetComponent<GridLayoutGroup>();
		GridLayoutGroup glg_Header = positionLabels[0].GetComponentInParent<GridLayoutGroup>();
		VerticalLayoutGroup vlg_Background = positionLabels[0].transform.parent.GetComponentInParent<VerticalLayoutGroup>();

		// Grid cells copy bidRef's size, and spacing is 1% of each side, so a 100x140 card gives
		// 1x1.4 spacing.
		Vector2 bidHolderBidcardSize = new Vector2(bidRef.rect.width, bidRef.rect.height);
		glg_BidHolder.cellSize = bidHolderBidcardSize;
		glg_BidHolder.spacing = bidHolderBidcardSize * 0.01f;

		// Header cells are card-wide but 35% as tall: 100x140 gives 100x49, with 2.5x1.225
		// spacing.
		glg_Header.cellSize = new Vector2(bidHolderBidcardSize.x, bidHolderBidcardSize.y * 0.35f);
		glg_Header.spacing = glg_Header.cellSize * 0.025f;

		// Padding is 10% of card width, truncated: 100 gives 10. The background gets no bottom
		// padding.
		int padding = (int) (bidHolderBidcardSize.x * 0.1f);
		vlg_Background.padding = new RectOffset(padding, padding, padding, 0);
		vlg_Background.spacing = padding;

		glg_Header.padding = new RectOffset(padding, padding, padding, padding);
	}

	/// <summary>
	/// Indicates with color and styling the vulnerability
	/// </summary>
	/// <param name="_vulnerability">Vulnerability.</param>
	public void MarkVulnerability(Vulnerability _vulnerability) {
		switch (_vulnerability) {
			case Vulnerability.All:
				for (int i = 0; i < positionLabels.Length; ++i) {
					positionLabels[i].color = Colors.vulnerabilityColors[true];
					positionLabels[i].fontStyle = FontStyles.Underline;
				}
				break;
			case Vulnerability.NS:
				for (int i = 0; i < positionLabels.Length; ++i) {
					// Only North and South are vulnerable here. They are underlined and the rest
					// take the non-vulnerable color.
					if (positionLabels[i].name.StartsWith("N") || positionLabels[i].name.StartsWith("S")) {
						positionLabels[i].color = Colors.vulnerabilityColors[true];
						positionLabels[i].fontStyle = FontStyles.Underline;
					} else {
						positionLabels[i].color = Colors.vulnerabilityColors[false];
					}
				}
				break;
			case Vulnerability.EW:
				for (int i = 0; i < positionLabels.Length; ++i) {
					if (positionLabels[i].name.StartsWith("E") || positionLabels[i].name.StartsWith("W")) {
						positionLabels[i].color = Colors.vulnerabilityColors[true];
						positionLabels[i].fontStyle = FontStyles.Underline;
					} else {
						positionLabels[i].color = Colors.vulnerabilityColors[false];
					}
				}
				break;
			case Vulnerability.None:
				for (int i = 0; i < positionLabels.Length; ++i) {
					positionLabels[i].color = Colors.vulnerabilityColors[false];
				}
				break;
		}
	}

	/// <summary>
	/// Sets the blank spaces on the bid holder so that the first bidcard (dealer bid) 
	/// is aligned as the proper position on the players.
	/// </summary>
	public void SetBlankSpaces() {
		// Set blank space before the 1º bid depending on which position the bidding starts (dealer position)
		Position dealerPosition = LearningManagerRefs.learningManager.DealPlayed.getDealer();
		Vector3 posToMove = Vector3.zero;
		int blankSpaces = 0;
		// The count is the dealer's offset from N in the order N, E, S, W. For example, a South
		// dealer gets two invisible cells, so the first bid fills the third column.
		switch (dealerPosition) {
			case Position.S:
				blankSpaces = 2;
				posToMove += new Vector3(-0.9f, 0, 0);
				break;
			case Position.W:
				blankSpaces = 3;
				posToMove += new Vector3(-0.3f, 0, 0);
				break;
			case Position.N:
				blankSpaces = 0;
				posToMove += new Vector3(0.3f, 0, 0);
				break;
			case Position.E:
				blankSpaces = 1;
				posToMove += new Vector3(0.9f, 0, 0);
				break;
		}
		if (blankSpaces != 0) {
			for (int i = 0; i < blankSpaces; ++i) {
				GameObject newBL = (GameObject) Instantiate(bidcardRef);
				newBL.transform.SetParent(bidHolder, false);
				newBL.transform.localScale = bidcardRef.transform.localScale;
				// Disabling the Image keeps the cell in the grid layout but draws nothing, which
				// shifts the real cards along.
				newBL.GetComponent<Image>().enabled = false;
				newBL.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows the bid abstract
	/// </summary>
	/// <param name="_show">If set to <c>true</c> show.</param>
	/// <param name="_immediately">If set to <c>true</c> immediately.</param>
	public void ShowBidAbstract(bool _show, bool _immediately) {
		// A zero duration applies the alpha at once; otherwise it fades over 0.35 s.
		gameObject.GetComponent<CanvasGroup>().DOFade(_show ? 1f : 0f, _immediately ? 0f : 0.35f);
	}

	/// <summary>
	/// Adds the new bidcard
	/// </summary>
	/// <param name="_bidcard">Bidcard.</param>
	public Transform AddBidcard(ZentaRa.Bidding.ExtendedModel.BidCard _bidcard, float _animDuration) {
		GameObject newBidcard = (GameObject) Instantiate(bidcardRef);
		newBidcard.name = _bidcard.ToString();
		// The card starts at zero scale and grows to the prefab's x scale, applied to all axes.
		newBidcard.transform.SetParent(bidHolder);
		newBidcard.transform.localScale = Vector3.zero;
		// Sound plays only for animated adds, so zero-duration adds are silent.
		if (_animDuration != 0f) {
			SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.PlayBidcard);
		}

		Sprite _sprite = Resources.Load<Sprite>("Sprites/Common/BidCards/" + _bidcard.getName() + "BiddingBidBidCard");
		if (_sprite) {
			newBidcard.GetComponent<Image>().sprite = _sprite;
		} else {
			// The card is still shown, keeping the prefab's own sprite.
			Debug.LogError("Sprite not found", this);
		}
		newBidcard.SetActive(true);

		addBidcardTweener = newBidcard.transform.DOScale(bidcardRef.transform.localScale.x, _animDuration).OnComplete(() => {
			addBidcardTweener = null;
		});

		// Callers keep this transform to pass to RemoveBidcard.
		return newBidcard.transform;
	}

	/// <summary>
	/// Removes the bidcard
	/// </summary>
	/// <param name="_bidcard">Transform</param>
	public void RemoveBidcard(Transform _bidcard, float _animDuration) {
		// Zero duration destroys the card at once; otherwise it shrinks to zero and is destroyed
		// when the tween completes.
		if (_animDuration == 0f) {
			Destroy(_bidcard.gameObject);
		} else {
			_bidcard.transform.DOScale(Vector3.zero, _animDuration).OnComplete(() => {
				Destroy(_bidcard.gameObject);
			});
		}
	}

	/// <summary>
	/// Resets the bid abstract childs
	/// </summary>
	public void ResetBidAbstract() {
		// Children are collected first and then destroyed, because Destroy takes effect at the end
		// of the frame. DetachChildren then empties the holder at once so the grid relayouts
		// immediately.
		GameObject[] children = new GameObject[bidHolder.childCount];
		for (int i = 0; i < bidHolder.childCount; ++i) {
			children[i] = bidHolder.GetChild(i).gameObject;
		}
		for (int i = 0; i < children.Length; ++i) {
			Destroy(children[i]);
		}
		children = null;
		bidHolder.DetachChildren();
	}

	/// <summary>
	/// Determines whether this instance is bid abstract visible.
	/// </summary>
	/// <returns><c>true</c> if this instance is bid abstract visible; otherwise, <c>false</c>.</returns>
	public bool IsBidAbstractVisible() {
		// Exact comparison: this is true only after a show fade has finished, and false during a
		// fade.
		return gameObject.GetComponent<CanvasGroup>().alpha == 1f ? true : false;
	}
	#endregion
}
