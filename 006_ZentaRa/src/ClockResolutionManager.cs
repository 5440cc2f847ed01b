/*
 * Sets or clears the clock icon image using the General subfolder of the base class's density
 * path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;

public class ClockResolutionManager : BaseResolutionManager
{

	#region constants
	private const string tracePrefix = "[CLOCK RES.MANAGER] - ";
	#endregion

	#region layout properties
	public Image clockIcon;
	#endregion

	#region BaseResolutionManager overrides
	protected override void LoadSprites()
	{
		try
		{
			// In edit mode this resolves to Sprites/1Dp/General/clockIcon, and a missing resource
			// yields a null sprite, not an exception.
			clockIcon.sprite = Resources.Load<Sprite>(assetsPath + "General/clockIcon");
		}
		catch (Exception e)
		{
			ZentaRa.Debug.Log("Error while loading assets. " + e.ToString());
		}
	}

	protected override void UnloadSprites()
	{
		try
		{
			clockIcon.sprite = null;
		}
		catch (Exception e)
		{
			ZentaRa.Debug.Log("Error while loading assets. " + e.ToString());
		}
	}
	#endregion
}
