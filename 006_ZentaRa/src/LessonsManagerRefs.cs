/*
 * Publishes the LessonsLogic on the Inspector-assigned lessonsManager through a static field, set
 * in Awake.
 */
using UnityEngine;

public class LessonsManagerRefs : MonoBehaviour {

    public GameObject lessonsManager;

    public static LessonsLogic lessonsLogic;
    

    // Use this for initialization
    void Awake () {
        lessonsLogic = lessonsManager.GetComponent<LessonsLogic>();
    }
	
}
