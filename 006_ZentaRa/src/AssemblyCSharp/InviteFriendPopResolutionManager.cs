/*
 * Fills a popup's four Image components with sprites loaded by Unity's Resources.Load from the
 * General folder under the base class's assetsPath, and clears three of them again on unload. Both
 * methods override BaseResolutionManager hooks and log any exception instead of passing it on.
 */
using UnityEngine.UI;
using UnityEngine;
using ZentaRa;
using Debug = ZentaRa.Debug;

namespace AssemblyCSharp
{
	public class InviteFriendPopResolutionManager : BaseResolutionManager
    {
        private const string tracePrefix = "[INVITE FRIEND POP RES.MANAGER] - ";

	    public Image imageYes;
	    public Image imageNo;
        public Image divider;
        public Image topIcon;

        /// <summary>
        /// Loads the sprites for the popup's Image objects.
        /// </summary>
        protected override void LoadSprites()
        {
            // Resources.Load returns null for a missing asset, which only leaves that Image
            // without a sprite. An exception, such as one from an unassigned field, skips the
            // remaining assignments and is logged below.
            try
            {
                //divider
                divider.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");

                //buttons
                imageYes.sprite = Resources.Load<Sprite>(assetsPath + "General/acceptBtn");
                imageNo.sprite = Resources.Load<Sprite>(assetsPath + "General/cancelBtn");
                topIcon.sprite = Resources.Load<Sprite>(assetsPath + "General/newUserBtn");
            }
            catch (System.Exception e)
            {
                Debug.Log("Error while loading assets. " + e.ToString());
            }
        }
        /// <summary>
        /// Unloads the sprites from Image objects.
        /// </summary>
        protected override void UnloadSprites()
        {
            try
            {
                imageYes.sprite = null;
                imageNo.sprite = null;
                topIcon.sprite = null;
            }
            catch (System.Exception e)
            {
		        Debug.Log("Error while loading assets. " + e.ToString());
            }
        }


	}
}
