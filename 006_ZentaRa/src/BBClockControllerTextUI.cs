/*
 * Each frame, copies a countdown string from CountDownManager into the UI Text on the same object,
 * chosen by gm.
 */
using UnityEngine;

using FenroTor.Definitions;

public class BBClockControllerTextUI : MonoBehaviour
{
    private UnityEngine.UI.Text tmp;
	public gamesMode gm;

    void Start ()
    {
        tmp = gameObject.GetComponent<UnityEngine.UI.Text>();
    }

    void Update ()
    {
		// League mode uses the league countdown; every other mode, including any not listed here,
		// falls through to the blitz countdown.
		switch (gm)
		{
			case FenroTor.Definitions.gamesMode.blitz:
				tmp.text = CountDownManager.countDownBlitz ();
				break;
			case FenroTor.Definitions.gamesMode.league:
				tmp.text = CountDownManager.countDownLeague ();
				break;
			case FenroTor.Definitions.gamesMode.duel:
				tmp.text = CountDownManager.countDownBlitz ();
				break;
			case FenroTor.Definitions.gamesMode.master:
				tmp.text = CountDownManager.countDownBlitz ();
				break;
			default:
				tmp.text = CountDownManager.countDownBlitz ();
				break;
		}
    }
}
