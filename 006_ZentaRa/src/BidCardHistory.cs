using UnityEngine;

/// <summary>
/// Empty component; it has no behaviour.
/// </summary>
public class BidCardHistory : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
