using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using ZentaRa.Model;
using DG.Tweening;

/// <summary>
/// Builds, fades in and removes the signal row beside a seat, pausing play through Pause._paused
/// while a signal that needs closing is shown.
/// </summary>
public class SignallingLogic : Pause
{
	[SerializeField] private float signalWidth; // Width of a single signal
	[SerializeField] private float signalHeight; // Height of a single signal
	/// <summary>
	/// The array is indexed by casting Position to int, so this order must match the Position enum.
	/// </summary>
	public RectTransform[] signalsHolder; // South, West, North, East
	private Sprite[] signalAtlas; // Signals reference atlas
	public GameObject closeSignal;

	private Position actualSignalPosition; // Position in table of the current signal

	private void Awake()
	{
		signalAtlas = Resources.LoadAll<Sprite>("Sprites/Common/Signaling/signalingAtlas"); // We load the atlas
	}

	private void Start()
	{
		Init();
	}

	public void Init()
	{
		// Both sizes come from the South holder's height: a 80 high holder gives signals 40 wide
		// and 50 high.
		signalWidth = 0.5f * (signalsHolder[0].rect.yMax - signalsHolder[0].rect.yMin); // Single signal width
		signalHeight = (signalsHolder[0].rect.yMax - signalsHolder[0].rect.yMin) * (5f / 8f); // Single signal height
		// Spacing is 7.5% of a signal's size; 40 wide gives 3 units between signals.
		signalsHolder[0].GetComponent<HorizontalLayoutGroup>().spacing = signalWidth * 0.075f; // We set South's signal spacing
		signalsHolder[2].GetComponent<HorizontalLayoutGroup>().spacing = signalWidth * 0.075f; // We set North's signal spacing
		signalsHolder[1].GetComponent<VerticalLayoutGroup>().spacing = signalHeight * 0.075f; // We set West's signal spacing
		signalsHolder[3].GetComponent<VerticalLayoutGroup>().spacing = signalHeight * 0.075f; // We set East's signal spacing
	}

	// This method is the one which does the signal.
	public IEnumerator DoSignal(Position _position, Card _card, bool _pausesGame)
	{
		if (_pausesGame)
		{ // If it pauses game, activate pauses bool
			// Set before any waiting, so play stops while the row is built.
			Pause._paused = true;
		}

		actualSignalPosition = _position; // We keep reference of the signal position

		// Sequence for signal
		GameObject refSignal = Instantiate(Resources.Load(FenroTor.Paths.prefabsFolder + "Play/signal") as GameObject) as GameObject; // We instantiate reference signal object
		refSignal.GetComponent<Signal>().InitSignal(_position, signalHeight, signalWidth); // Signal is initialized, so it knows alignment of help
		refSignal.GetComponent<LayoutElement>().preferredWidth = signalWidth;
		refSignal.GetComponent<LayoutElement>().preferredHeight = signalHeight;
		// Signals are always read as seen from South, whatever seat is passed.
		List<Signalling> signalList = _card.getFullSignals(Position.S); // Signals to display
		Sequence signaling = DOTween.Sequence(); // Animation
		for (int i = 0; i < signalList.Count; i++)
		{
			GameObject signal = Instantiate(refSignal) as GameObject; // Instantiate signal element
			signal.GetComponent<Signal>().position = _position; // We keep reference of Position
			signal.transform.SetParent(signalsHolder[(int)actualSignalPosition].transform, false); // We place signal element in Holder
			// Like and Dislike match an atlas sprite by signal name plus suit name; other signals
			// match when their name contains the sprite's name.
			string signalLike = null;
			if (signalList[i] == Signalling.Like || signalList[i] == Signalling.Dislike)
			{ // If signalling is like, we add signalling suit to the search string
				signalLike += signalList[i].ToString(); // Adding signalling like type
				signalLike += _card.SignallingLikeSuit.ToString(); // Adding signalling suit
			}
			// A signal whose name contains "Void" is destroyed. The scan goes on afterwards, and a
			// later match can call SetSignal on the destroyed object.
			bool destroySignal = false; // If it's void, we destroy the signal
			for (int c = 0; c < signalAtlas.Length; c++)
			{ // We search in atlas for correct sprite
				if (!string.IsNullOrEmpty(signalLike))
				{
					if (signalLike == signalAtlas[c].name) // We get sprite for its signal
					{
						signal.GetComponent<Signal>().SetSignal(signalAtlas[c], signalList[i], _card.SignallingLikeSuit);
					}
				}
				else
				{
					if (signalList[i].ToString().Contains(signalAtlas[c].name))
					{ // We got sprite for its signal
						signal.GetComponent<Signal>().SetSignal(signalAtlas[c], signalList[i]);
					}
					else if (signalList[i].ToString().Contains("Void"))
					{ // In case of a void signal, we destroy it
						Destroy(signal);
						destroySignal = true;
					}

				}
			}

			if (!destroySignal)
			{ // If signal wasn't destroyed, we add animations
				if (!_pausesGame)
				{ // We disable if it's not a CPU's important event
					signal.GetComponent<Button>().interactable = false;
				}
				// All fades are inserted at time zero, so every signal and divider fades in
				// together.
				signaling.Insert(0f, signal.GetComponent<Signal>().GetSignalImg().DOFade(1f, (_pausesGame) ? 0.45f : 0.15f).SetEase(Ease.OutCirc)); // We insert animation at the start of the sequence
			}

			// A divider is added after every kept signal but the last; if the last signal is
			// destroyed, a divider is left at the end of the row.
			if (i != signalList.Count - 1 && !destroySignal)
			{ // If we were not on last signalling, we instantiate a separator
				GameObject signalSeparator = Instantiate(refSignal) as GameObject;
				signalSeparator.transform.SetParent(signalsHolder[(int)actualSignalPosition].transform, false); // We place signal separator in Holder
				signalSeparator.GetComponent<Button>().interactable = false; // Separators are not interactable
				if (_position == Position.N || _position == Position.S)
				{ // If signal belongs to North or South, we make it ellongated vertically
					signalSeparator.GetComponent<LayoutElement>().preferredWidth = signalWidth * 0.1f;
				}
				else
				{ // Else, we made it ellongated horizontally
					signalSeparator.GetComponent<LayoutElement>().preferredHeight = signalHeight * 0.1f;
				}
				signalSeparator.GetComponent<Signal>().SetSignalDivider(_position);
				signaling.Insert(0f, signalSeparator.GetComponent<Signal>().GetSignalImg().DOFade(1f, (_pausesGame) ? 0.45f : 0.15f).SetEase(Ease.OutCirc)); // We insert animation at the start of the sequence
			}
		}
		Destroy(refSignal); // Reference signal is no longer needed

		// Everything starts after a 0.45 second delay.
		signaling.PrependInterval(0.45f); // We start animation in 0.45
		if (_pausesGame)
		{ // If it pauses game, we set gameobject ON and we wait for completion of sequence
			closeSignal.SetActive(true);
			// A pausing signal stays until something calls CloseSignal, which clears
			// Pause._paused.
			yield return signaling.WaitForCompletion();
		}
		else
		{ // If it's not pausing game, we just append an interval and at this point on sequence completion, the signals are closed
			// Short signals stay shown for 0.75 seconds after the fades end and then close
			// themselves.
			signaling.AppendInterval(0.75f);
			signaling.Play().OnComplete(() =>
			{
				// This passes true, so the fade-out lasts 0.45 seconds even though these signals
				// faded in in 0.15.
				Position current = actualSignalPosition;
				actualSignalPosition = _position;
				StartCoroutine(CloseSignalWaiting(true));
				actualSignalPosition = current;
			});
			// The caller waits only 0.25 seconds before continuing, while the sequence runs on.
			yield return new WaitForSeconds(0.25f);
		}
	}

	// Method called to close signal.
	public void CloseSignal(bool _pausesGame = false)
	{
		closeSignal.SetActive(false);
		StartCoroutine(CloseSignalWaiting(_pausesGame));
	}

	// This coroutine makes the sequence to close all signals, and when it's done, Pause is deactivated
	private IEnumerator CloseSignalWaiting(bool _pausesGame)
	{
		// Only the holder of the last signal shown is cleared; rows from an earlier seat are not.
		Sequence signaling = DOTween.Sequence();
		List<GameObject> toDestroy = new List<GameObject>();
		for (int i = 0; i < signalsHolder[(int)actualSignalPosition].transform.childCount; i++)
		{
			Signal tempSignal = signalsHolder[(int)actualSignalPosition].transform.GetChild(i).GetComponent<Signal>();
			// Open help is closed first, so the arrow and text do not stay visible during the
			// fade.
			if (tempSignal.HelpLoaded)
			{
				tempSignal.LoadHelp();
			}
			toDestroy.Add(signalsHolder[(int)actualSignalPosition].transform.GetChild(i).gameObject);
			signaling.Insert(0f, signalsHolder[(int)actualSignalPosition].transform.GetChild(i).GetComponent<Signal>().GetSignalImg().DOFade(0f, (_pausesGame) ? 0.45f : 0.15f).SetEase(Ease.OutCirc));
		}
		yield return signaling.WaitForCompletion();
		// Objects are destroyed only after the fade ends, so the tweens never act on destroyed
		// images.
		for (int i = 0; i < toDestroy.Count; i++)
		{
			Destroy(toDestroy[i]);
		}
		toDestroy = null;
		// This unpauses even for signals that did not pause, unless a pausing signal is still shown.
		if (!closeSignal.activeSelf)
		{
			Pause._paused = false;
		}
	}

	public void MoveSignalPositions(Position _dummy)
	{
		signalsHolder[0].GetComponent<RectTransform>().anchoredPosition = PlayManagerRefs.tableManager.tableHolder.GetComponent<RectTransform>().anchoredPosition;
		signalsHolder[2].GetComponent<RectTransform>().anchoredPosition = PlayManagerRefs.tableManager.tableHolder.GetComponent<RectTransform>().anchoredPosition;
	}

	// This method swaps the opposite signal holders
	public void InvertSignalsPositions()
	{
		RectTransform holder = signalsHolder[0];
		signalsHolder[0] = signalsHolder[2];
		signalsHolder[2] = holder;

		holder = signalsHolder[1];
		signalsHolder[1] = signalsHolder[3];
		signalsHolder[3] = holder;
	}
}
