/*
 * Gives the general help screens' Image components (menu, mode and social icons, page markers,
 * close button) their sprites, picked by name from help atlases under the resolution-specific
 * assetsPath, and clears them again. assetsPath, and when the LoadSprites and UnloadSprites
 * overrides run, come from the base class. A path containing "1.5Dp" reads one atlas, Help_atlas,
 * with a switch that holds every name. Other paths read Help_atlas01 and Help_atlas02, each
 * scanned with its own shorter switch. The extra Images menuIcon8 and arrowIcon8 get the same
 * sprite as menuIcon and arrowIcon.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public class HelpGeneralResolutionManager : BaseResolutionManager
{
	
	private string tracePrefix = "[HELP (general) RES.MANAGER] - ";
    /// <summary>
    /// Holds the sprites of Help_atlas01, or of the only atlas in single-atlas mode, until
    /// UnloadSprites nulls it.
    /// </summary>
    private Sprite[] atlas01;
    /// <summary>
    /// Only the two-atlas branch assigns this, so the single-atlas branch leaves whatever an
    /// earlier load or unload put there.
    /// </summary>
    private Sprite[] atlas02;

    /// <summary>
    /// Index 0 gets "pageActual" and indices 1 onward get "pageUnmarked", so with three markers one
    /// shows as current and two as unmarked. An empty array throws at index 0 during loading, and
    /// the catch then ends the load.
    /// </summary>
    public Image[] pageMarkers;
    public Image closeBtn;

    public Image profileIcon;
    public Image menuIcon;

    public Image arrowIcon;

    public Image systemIcon;
    public Image practiseIcon;

    public Image declarerIcon;
    public Image defenceIcon;
    public Image slamsIcon;
    public Image unusualIcon;

    public Image playIcon;
    public Image leagueIcon;
    public Image blitzIcon;
    public Image banditIcon;
    public Image lockIcon;

    public Image cupIcon;
    public Image fireworkSmall;
    public Image fireworkBig;

    /// <summary>
    /// Filled from the atlas sprite named "handsCount".
    /// </summary>
    public Image handsIcon;

    public Image facebookIcon;
    public Image twitterIcon;

    /// <summary>
    /// Second copies of the menu and arrow icons. Each is set in the same case as menuIcon or
    /// arrowIcon, so each pair shows one sprite after a load.
    /// </summary>
    public Image menuIcon8;
    public Image arrowIcon8;

    public Image helpIcon;

    /// <summary>
    /// Loads the atlas or atlases for the current assetsPath and scans every sprite once, giving
    /// each matched name to its Images. An Image whose sprite is absent keeps the sprite it had.
    /// </summary>
    protected override void LoadSprites()
    {
        try
        {
            Debug.Log("[HELP (general) RES.MANAGER] - LoadSprites(). " + assetsPath);
            // The layout depends only on whether the path text contains "1.5Dp".
            if (assetsPath.Contains("1.5Dp"))
            {
                // Resources.LoadAll returns an empty array when nothing is found, so a missing
                // atlas assigns nothing and does not throw.
                this.atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas");
                for (var x = 0; x < atlas01.Length; x++)
                {
                    // Exact, case-sensitive name matching; unknown names are skipped, and a
                    // repeated name lets the later sprite in the array overwrite the earlier one.
                    switch (atlas01[x].name)
                    {
                        case "profile":
                            profileIcon.sprite = this.atlas01[x];
                            break;
                        case "arrow":
                            arrowIcon.sprite = this.atlas01[x];
                            arrowIcon8.sprite = this.atlas01[x];
                            break;
                        case "system":
                            systemIcon.sprite = this.atlas01[x];
                            break;
                        case "practise":
                            practiseIcon.sprite = this.atlas01[x];
                            break;
                        case "play":
                            playIcon.sprite = this.atlas01[x];
                            break;
                        case "bandit":
                            banditIcon.sprite = this.atlas01[x];
                            break;
                        case "cup":
                            cupIcon.sprite = this.atlas01[x];
                            break;
                        case "pageUnmarked":
                            // Starts at 1 so index 0 is kept for "pageActual"; a one-element array
                            // gets no unmarked sprite.
                            for (var i = 1; i < pageMarkers.Length; i++)
                            {
                                pageMarkers[i].sprite = this.atlas01[x];
                            }
                            break;
                        case "pageActual":
                            // Throws IndexOutOfRangeException when pageMarkers is empty, which
                            // ends the load in the catch.
                            pageMarkers[0].sprite = this.atlas01[x];
                            break;
                        case "close":
                            closeBtn.sprite = this.atlas01[x];
                            break;
                        case "menu":
                            menuIcon.sprite = this.atlas01[x];
                            menuIcon8.sprite = this.atlas01[x];
                            break;
                        case "declarer":
                            declarerIcon.sprite = this.atlas01[x];
                            break;
                        case "defence":
                            defenceIcon.sprite = this.atlas01[x];
                            break;
                        case "slam":
                            slamsIcon.sprite = this.atlas01[x];
                            break;
                        case "unusual":
                            unusualIcon.sprite = this.atlas01[x];
                            break;
                        case "league":
                            leagueIcon.sprite = this.atlas01[x];
                            break;
                        case "blitz":
                            blitzIcon.sprite = this.atlas01[x];
                            break;
                        case "lock":
                            lockIcon.sprite = this.atlas01[x];
                            break;
                        case "fireworkSmall":
                            fireworkSmall.sprite = this.atlas01[x];
                            break;
                        case "fireworkBig":
                            fireworkBig.sprite = this.atlas01[x];
                            break;
                        case "handsCount":
                            handsIcon.sprite = this.atlas01[x];
                            break;
                        case "facebook":
                            facebookIcon.sprite = this.atlas01[x];
                            break;
                        case "twitter":
                            twitterIcon.sprite = this.atlas01[x];
                            break;
                        case "help":
                            helpIcon.sprite = this.atlas01[x];
                            break;
                    }
                }
            }
            else
            {
                // Two-atlas split: profile, arrow, system, practise, play, bandit and cup are
                // looked up only in Help_atlas01, and the rest, including the page markers and
                // close, only in Help_atlas02.
                this.atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas01");
                this.atlas02 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas02");
                for (var x = 0; x < atlas01.Length; x++)
                {
                    // Only the Help_atlas01 names are matched here, so a sprite stored in a
                    // different atlas than this split expects is never applied.
                    switch (atlas01[x].name)
                    {
                        case "profile":
                            profileIcon.sprite = this.atlas01[x];
                            break;
                        case "arrow":
                            arrowIcon.sprite = this.atlas01[x];
                            arrowIcon8.sprite = this.atlas01[x];
                            break;
                        case "system":
                            systemIcon.sprite = this.atlas01[x];
                            break;
                        case "practise":
                            practiseIcon.sprite = this.atlas01[x];
                            break;
                        case "play":
                            playIcon.sprite = this.atlas01[x];
                            break;
                        case "bandit":
                            banditIcon.sprite = this.atlas01[x];
                            break;
                        case "cup":
                            cupIcon.sprite = this.atlas01[x];
                            break;
                    }
                }

                for (var x = 0; x < atlas02.Length; x++)
                {
                    // No name is matched in both loops, so the atlas02 pass never overwrites an
                    // atlas01 assignment.
                    switch (atlas02[x].name)
                    {
                        case "pageUnmarked":
                            for (var i = 1; i < pageMarkers.Length; i++)
                            {
                                pageMarkers[i].sprite = this.atlas02[x];
                            }
                            break;
                        case "pageActual":
                            pageMarkers[0].sprite = this.atlas02[x];
                            break;
                        case "close":
                            closeBtn.sprite = this.atlas02[x];
                            break;
                        case "menu":
                            menuIcon.sprite = this.atlas02[x];
                            menuIcon8.sprite = this.atlas02[x];
                            break;
                        case "declarer":
                            declarerIcon.sprite = this.atlas02[x];
                            break;
                        case "defence":
                            defenceIcon.sprite = this.atlas02[x];
                            break;
                        case "slam":
                            slamsIcon.sprite = this.atlas02[x];
                            break;
                        case "unusual":
                            unusualIcon.sprite = this.atlas02[x];
                            break;
                        case "league":
                            leagueIcon.sprite = this.atlas02[x];
                            break;
                        case "blitz":
                            blitzIcon.sprite = this.atlas02[x];
                            break;
                        case "lock":
                            lockIcon.sprite = this.atlas02[x];
                            break;
                        case "fireworkSmall":
                            fireworkSmall.sprite = this.atlas02[x];
                            break;
                        case "fireworkBig":
                            fireworkBig.sprite = this.atlas02[x];
                            break;
                        case "handsCount":
                            handsIcon.sprite = this.atlas02[x];
                            break;
                        case "facebook":
                            facebookIcon.sprite = this.atlas02[x];
                            break;
                        case "twitter":
                            twitterIcon.sprite = this.atlas02[x];
                            break;
                        case "help":
                            helpIcon.sprite = this.atlas02[x];
                            break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception ends the load at that point and is only logged: Images set before it
            // keep the new sprites and the rest keep their old ones.
            Debug.Log("Error while loading assets. " + ex.ToString());
        }
    }

    /// <summary>
    /// Drops the help sprite references: the atlas arrays first, then the sprite of every Image
    /// that LoadSprites can fill.
    /// </summary>
    protected override void UnloadSprites()
    {
        try
        {
            Debug.Log(tracePrefix + "UnloadSprites().");

            // Cleared before the Images, so these references are dropped even if a later line
            // throws.
            this.atlas01 = null;
            this.atlas02 = null;

            //pageMarkers
            for (var i = 0; i < pageMarkers.Length; i++)
            {
                // Starts at index 0, clearing the current-page marker as well as the unmarked
                // ones.
                pageMarkers[i].sprite = null;
            }
            //close
            closeBtn.sprite = null;

            // Clears all 23 icon Images, including the menuIcon8 and arrowIcon8 copies.
            profileIcon.sprite = null;
            menuIcon.sprite = null;
            arrowIcon.sprite = null;
            systemIcon.sprite = null;
            practiseIcon.sprite = null;
            declarerIcon.sprite = null;
            defenceIcon.sprite = null;
            slamsIcon.sprite = null;
            unusualIcon.sprite = null;
            playIcon.sprite = null;
            leagueIcon.sprite = null;
            blitzIcon.sprite = null;
            banditIcon.sprite = null;
            lockIcon.sprite = null;
            cupIcon.sprite = null;
            fireworkSmall.sprite = null;
            fireworkBig.sprite = null;
            handsIcon.sprite = null;
            facebookIcon.sprite = null;
            twitterIcon.sprite = null;
            menuIcon8.sprite = null;
            arrowIcon8.sprite = null;
            helpIcon.sprite = null;
        }
        catch (Exception ex)
        {
            // A throw stops the clearing partway, leaving the later Images with their sprites; the
            // error is only logged.
            Debug.Log("Error while loading assets. " + ex.ToString());
        }
    }
}
