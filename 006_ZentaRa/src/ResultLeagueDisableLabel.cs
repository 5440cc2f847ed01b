/*
 * Hides this object's renderer while a collider named AverageText overlaps its trigger, and shows
 * it again on exit.
 */
using UnityEngine;

public class ResultLeagueDisableLabel : MonoBehaviour
{
    void Start()
    {
    }
    
    void Update()
    {
    }

    /// <summary>
    /// The match is by exact object name, so renaming AverageText stops the hiding.
    /// </summary>
    void OnTriggerEnter(Collider other){
		if (other.name == "AverageText"){
			GetComponent<Renderer>().enabled = false;
		}
	}
	
	void OnTriggerExit(Collider other){
		if (other.name == "AverageText"){
			GetComponent<Renderer>().enabled = true;
		}
	}
}
