/*
 * Each frame, writes a countdown string from CountDownManager into the TextMeshPro text on the
 * same object, chosen by gm. League and practiseMini each have their own countdown; blitz, duel
 * and master share the blitz one.
 */
using UnityEngine;
using TMPro;
 
using FenroTor.Definitions;

public class ClockController : MonoBehaviour
{
    private TextMeshProUGUI clockText;
    public gamesMode gm;
 
    void Start ()
    {
        clockText = this.GetComponent<TextMeshProUGUI>();
    }

    void Update ()
    {
        // Any mode not matched below leaves the text as it was, with no fallback countdown.
        if ( gm == gamesMode.blitz ) {
            clockText.text = CountDownManager.countDownBlitz ();
		}else if(gm == gamesMode.practiseMini){
			clockText.text = CountDownManager.countDownMini ();
		} else if ( gm == gamesMode.league ) {
            clockText.text = CountDownManager.countDownLeague();
        } else if ( gm == gamesMode.duel) {
            clockText.text = CountDownManager.countDownBlitz ();
        } else if ( gm == gamesMode.master ) {
            clockText.text = CountDownManager.countDownBlitz ();
        }
    }
}
