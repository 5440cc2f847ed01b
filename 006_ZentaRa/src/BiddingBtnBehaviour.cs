/*
 * A MonoBehaviour with no members that can be attached to a bidding button object.
 */
using UnityEngine;
using TouchScript.Gestures;

public class BiddingBtnBehaviour : MonoBehaviour 
{

}
