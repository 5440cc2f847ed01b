/*
 * Exposes the players scene's PlayersLogic through a static field, filled in Awake, so rows can
 * update counts.
 */
using UnityEngine;

public class PlayersManagerRefs : MonoBehaviour {

    public GameObject playersSceneManager;
    public static PlayersLogic playersSceneLogic;

    // Use this for initialization
    void Awake() {
        playersSceneLogic = playersSceneManager.GetComponent<PlayersLogic>();
    }
}
