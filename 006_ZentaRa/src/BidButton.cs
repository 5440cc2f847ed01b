using UnityEngine;
using ZentaRa;
using ZentaRa.Model;

/// <summary>
/// Holds the state of one level-and-suit bid button.
/// </summary>
public class bidButton
{
	//Gameobject
	public GameObject bidBtn;
	//Button blocked
	public bool blocked;
	//Bid button is enlarged/expanded
	public bool enlarged;
	//Bid button range/level
	public int range;
	//Bid button suit
	public BidSuit suit;

	public bidButton(GameObject go, bool block, bool value, int r, BidSuit s)
	{
		bidBtn = go;
		blocked = block;
		enlarged = value;
		range = r;
		suit = s;

	}
	
}


/// <summary>
/// Button state for a special call, identified by its Special type rather than a level and suit.
/// </summary>
public class specialBidButton
{
	//Gameobject
	public GameObject bidBtn;
	//Bid button is enlarged/expanded
	public bool enlarged;
	//Button Special

	public Special type;
	
	public specialBidButton(GameObject go, bool value, Special s)
	{
		bidBtn = go;
		enlarged = value;
		type = s;
	}
}

/// <summary>
/// Same as bidButton but without a blocked flag.
/// </summary>
public class miniBidButton
{
	//Gameobject
	public GameObject bidBtn;
	//Bid button is enlarged/expanded
	public bool enlarged;
	//Bid button range/level
	public int range;
	//Bid button suit
	public BidSuit suit;
	
	public miniBidButton(GameObject go, bool value, int r, BidSuit s)
	{
		bidBtn = go;
		enlarged = value;
		range = r;
		suit = s;
	}
}
