/*
 * Logs a debug message when a collider named limitLeft or limitRight enters this object's trigger;
 * any other collider is ignored.
 */
using UnityEngine;
using ZentaRa;

public class BiddingSoundManager : MonoBehaviour {

    private void OnTriggerEnter(Collider col)
    {
        switch (col.name)
        {
            case "limitLeft":
                ZentaRa.Debug.Log("entro en " + col.gameObject.name);
                break;
            case "limitRight":
                ZentaRa.Debug.Log("entro en " + col.gameObject.name);
                break;
        }
    }
}
