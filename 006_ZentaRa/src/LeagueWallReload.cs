/*
 * Reloads the wall comments whenever a collider enters this trigger.
 */
using UnityEngine;

public class LeagueWallReload : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        ResultsLeagueManagerRefs.wallLogic.ReloadComments();
    }
}
