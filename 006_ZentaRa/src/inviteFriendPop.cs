using UnityEngine;

/// <summary>
/// The invite-friends popup of the Social screen.
/// </summary>
public class inviteFriendPop : MonoBehaviour
{
}
