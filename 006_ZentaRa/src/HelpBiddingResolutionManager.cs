/*
 * Gives the bidding help screens' Image components their sprites, picked by name from help atlases
 * under the resolution-specific assetsPath, and empties them again. assetsPath, and when
 * LoadSprites and UnloadSprites run, come from BaseResolutionManager. A path containing "1.5Dp"
 * reads one atlas, Help_atlas, whose switch knows every sprite name. Any other path reads
 * Help_atlas01 and Help_atlas02 and scans each with its own switch, which covers only that atlas's
 * share of the names. One sprite often feeds several Images, such as "table" feeding three, and
 * UnloadSprites nulls the atlas arrays and every Image sprite that loading can set.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public class HelpBiddingResolutionManager : BaseResolutionManager
{
	private string tracePrefix = "[HELP (general) RES.MANAGER] - ";

    /// <summary>
    /// Sprites of Help_atlas, or of Help_atlas01 in the two-atlas layout; the array is kept until
    /// UnloadSprites sets it to null.
    /// </summary>
    private Sprite[] atlas01;
    /// <summary>
    /// Sprites of Help_atlas02; only the two-atlas branch assigns it, so on the single-atlas path
    /// it keeps whatever an earlier load or unload left there.
    /// </summary>
    private Sprite[] atlas02;

    /// <summary>
    /// Page indicators in inspector order. Element 0 gets the "pageActual" sprite and elements 1
    /// onward get "pageUnmarked", so with four markers the first shows as current and the other
    /// three as unmarked. An empty array makes the pageMarkers[0] assignment throw; the catch logs
    /// it, and every sprite after that point in the scan is left unassigned.
    /// </summary>
    public Image[] pageMarkers;
    public Image closeBtn;

    /// <summary>
    /// LoadSprites matches the Images below to sprites by name, and several share one sprite; for
    /// example tableImg, table2Img and table3Img all get "table", and the three bidboxSpecial
    /// Images all get "bidboxSpecial".
    /// </summary>
    public Image tableImg;
    public Image arrowImg;
    public Image cardsImg;

    public Image bidTableImg;
    public Image arrow2Img;
    public Image arrow3Img;

    public Image cards2Img;
    public Image table2Img;

    public Image arrowBidboxImg;
    public Image bidboxSpecialImg;
    public Image bidboxSmallImg;

    public Image arrowHpImg;
    public Image hpCounterImg;

    public Image arrowTapSelectImg;
    public Image bidboxSpecial2Img;
    public Image bidboxEnlargedImg;
    public Image arrowSlideImg;
    public Image arrowBidcardImg;
    public Image table3Img;
    public Image bidcardImg;
    public Image bidboxSpecial3Img;
    public Image bidboxEnlarged2Img;
    public Image arrowHoldImg;

    public Image stopperImg;
    public Image controlImg;
    public Image forcingImg;
    public Image arrowPromisedImg;

    public Image bidinfoImg;
    public Image arrowCardsImg;

    public Image arrowHelpImg;
    public Image helpsImg;

    public Image arrowConfirmImg;
    public Image bidinfo2Img;

    public Image menuIcon;

    public Image arrowIcon;
    public Image helpIcon;

    /// <summary>
    /// Loads the atlas or atlases for the current assetsPath and walks their sprites once, giving
    /// each sprite to the Images whose case names it. An Image whose sprite is not found keeps the
    /// sprite it already had.
    /// </summary>
    protected override void LoadSprites()
    {
        try
        {
            // Logs assetsPath, which alone decides below whether the one-atlas or the two-atlas
            // layout is read.
            Debug.Log("[HELP (general) RES.MANAGER] - LoadSprites(). " + assetsPath);
            if (assetsPath.Contains("1.5Dp"))
            {
                // Resources.LoadAll returns an empty array when nothing is found at the path, so a
                // missing atlas skips the loop and leaves every Image unchanged instead of
                // throwing.
                this.atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas");
                for (var x = 0; x < atlas01.Length; x++)
                {
                    // Matching is by exact, case-sensitive sprite name. A name with no case is
                    // ignored, and if the atlas holds two sprites with the same name, the one
                    // later in the array overwrites the earlier one.
                    switch (atlas01[x].name)
                    {
                        case "arrowBids":
                            arrowImg.sprite = this.atlas01[x];
                            arrow2Img.sprite = this.atlas01[x];
                            break;
                        case "table":
                            tableImg.sprite = this.atlas01[x];
                            table2Img.sprite = this.atlas01[x];
                            table3Img.sprite = this.atlas01[x];
                            break;
                        case "bidTable":
                            bidTableImg.sprite = this.atlas01[x];
                            break;
                        case "arrowVul":
                            arrow3Img.sprite = this.atlas01[x];
                            break;
                        // One arrow sprite serves five Images on different help pages.
                        case "arrowTapConfirm":
                            arrowBidboxImg.sprite = this.atlas01[x];
                            arrowBidcardImg.sprite = this.atlas01[x];
                            arrowHoldImg.sprite = this.atlas01[x];
                            arrowPromisedImg.sprite = this.atlas01[x];
                            arrowConfirmImg.sprite = this.atlas01[x];
                            break;
                        case "arrowHp":
                            arrowHpImg.sprite = this.atlas01[x];
                            arrowHelpImg.sprite = this.atlas01[x];
                            break;
                        case "arrowTapSelect":
                            arrowTapSelectImg.sprite = this.atlas01[x];
                            break;
                        case "arrowSlide":
                            arrowSlideImg.sprite = this.atlas01[x];
                            break;
                        case "arrowBidinfoCardsHp":
                            arrowCardsImg.sprite = this.atlas01[x];
                            break;
                        case "arrow":
                            arrowIcon.sprite = this.atlas01[x];
                            break;
                        case "pageUnmarked":
                            // Starts at 1 so that index 0 is left for the "pageActual" case; with
                            // a single marker this loop does nothing, and the order of the two
                            // cases in the atlas does not matter.
                            for (var i = 1; i < pageMarkers.Length; i++)
                            {
                                pageMarkers[i].sprite = this.atlas01[x];
                            }
                            break;
                        case "pageActual":
                            // Throws IndexOutOfRangeException when pageMarkers is empty, and the
                            // catch below then ends the whole load.
                            pageMarkers[0].sprite = this.atlas01[x];
                            break;
                        case "close":
                            closeBtn.sprite = this.atlas01[x];
                            break;
                        case "cards":
                            cardsImg.sprite = this.atlas01[x];
                            cards2Img.sprite = this.atlas01[x];
                            break;
                        case "bidboxSpecial":
                            bidboxSpecialImg.sprite = this.atlas01[x];
                            bidboxSpecial2Img.sprite = this.atlas01[x];
                            bidboxSpecial3Img.sprite = this.atlas01[x];
                            break;
                        case "bidboxSmall":
                            bidboxSmallImg.sprite = this.atlas01[x];
                            break;
                        case "hpCounter":
                            hpCounterImg.sprite = this.atlas01[x];
                            break;
                        case "bidboxEnlarged":
                            bidboxEnlargedImg.sprite = this.atlas01[x];
                            bidboxEnlarged2Img.sprite = this.atlas01[x];
                            break;
                        case "bidcard":
                            bidcardImg.sprite = this.atlas01[x];
                            break;
                        case "stoppers":
                            stopperImg.sprite = this.atlas01[x];
                            break;
                        case "controls":
                            controlImg.sprite = this.atlas01[x];
                            break;
                        case "forcing":
                            forcingImg.sprite = this.atlas01[x];
                            break;
                        case "bidinfo":
                            bidinfoImg.sprite = this.atlas01[x];
                            bidinfo2Img.sprite = this.atlas01[x];
                            break;
                        case "helpBulbs":
                            helpsImg.sprite = this.atlas01[x];
                            break;
                        case "menu":
                            menuIcon.sprite = this.atlas01[x];
                            break;
                        case "help":
                            helpIcon.sprite = this.atlas01[x];
                            break;
                    }
                }
            }
            else
            {
                // In the two-atlas layout the names are split by atlas. Arrows, the tables and the
                // bid table are looked up only in Help_atlas01, and everything from the page
                // markers onward only in Help_atlas02. Both arrays are loaded before either is
                // scanned.
                this.atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas01");
                this.atlas02 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas02");
                for (var x = 0; x < atlas01.Length; x++)
                {
                    // This switch lists only the names expected in Help_atlas01, so a sprite such
                    // as "close" stored in this atlas would be skipped here and never applied.
                    switch (atlas01[x].name)
                    {
                        case "arrowBids":
                            arrowImg.sprite = this.atlas01[x];
                            arrow2Img.sprite = this.atlas01[x];
                            break;
                        case "table":
                            tableImg.sprite = this.atlas01[x];
                            table2Img.sprite = this.atlas01[x];
                            table3Img.sprite = this.atlas01[x];
                            break;
                        case "bidTable":
                            bidTableImg.sprite = this.atlas01[x];
                            break;
                        case "arrowVul":
                            arrow3Img.sprite = this.atlas01[x];
                            break;
                        case "arrowTapConfirm":
                            arrowBidboxImg.sprite = this.atlas01[x];
                            arrowBidcardImg.sprite = this.atlas01[x];
                            arrowHoldImg.sprite = this.atlas01[x];
                            arrowPromisedImg.sprite = this.atlas01[x];
                            arrowConfirmImg.sprite = this.atlas01[x];
                            break;
                        case "arrowHp":
                            arrowHpImg.sprite = this.atlas01[x];
                            arrowHelpImg.sprite = this.atlas01[x];
                            break;
                        case "arrowTapSelect":
                            arrowTapSelectImg.sprite = this.atlas01[x];
                            break;
                        case "arrowSlide":
                            arrowSlideImg.sprite = this.atlas01[x];
                            break;
                        case "arrowBidinfoCardsHp":
                            arrowCardsImg.sprite = this.atlas01[x];
                            break;
                        case "arrow":
                            arrowIcon.sprite = this.atlas01[x];
                            break;
                    }
                }

                for (var x = 0; x < atlas02.Length; x++)
                {
                    // Holds the same cases as the second half of the single-atlas switch, reading
                    // from atlas02. These run after the atlas01 loop, but no name is handled by
                    // both loops, so neither overwrites the other.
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
                        case "cards":
                            cardsImg.sprite = this.atlas02[x];
                            cards2Img.sprite = this.atlas02[x];
                            break;
                        case "bidboxSpecial":
                            bidboxSpecialImg.sprite = this.atlas02[x];
                            bidboxSpecial2Img.sprite = this.atlas02[x];
                            bidboxSpecial3Img.sprite = this.atlas02[x];
                            break;
                        case "bidboxSmall":
                            bidboxSmallImg.sprite = this.atlas02[x];
                            break;
                        case "hpCounter":
                            hpCounterImg.sprite = this.atlas02[x];
                            break;
                        case "bidboxEnlarged":
                            bidboxEnlargedImg.sprite = this.atlas02[x];
                            bidboxEnlarged2Img.sprite = this.atlas02[x];
                            break;
                        case "bidcard":
                            bidcardImg.sprite = this.atlas02[x];
                            break;
                        case "stoppers":
                            stopperImg.sprite = this.atlas02[x];
                            break;
                        case "controls":
                            controlImg.sprite = this.atlas02[x];
                            break;
                        case "forcing":
                            forcingImg.sprite = this.atlas02[x];
                            break;
                        case "bidinfo":
                            bidinfoImg.sprite = this.atlas02[x];
                            bidinfo2Img.sprite = this.atlas02[x];
                            break;
                        case "helpBulbs":
                            helpsImg.sprite = this.atlas02[x];
                            break;
                        case "menu":
                            menuIcon.sprite = this.atlas02[x];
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
            // Any exception, for example from an Image left unassigned in the inspector, ends the
            // load at that point and is only logged, not rethrown. Images set before the failure
            // keep their new sprites, and the rest keep their old ones.
            Debug.Log("Error while loading assets. " + ex.ToString());
        }
    }

    /// <summary>
    /// Drops this component's references to the help sprites: the atlas arrays are nulled first,
    /// then each Image that LoadSprites can fill gets a null sprite.
    /// </summary>
    protected override void UnloadSprites()
    {
        try
        {
            Debug.Log(tracePrefix + "UnloadSprites().");

            // The arrays are nulled before the Images are cleared, so these references are gone
            // even if a later line throws; atlas02 may already be null after a single-atlas load.
            this.atlas01 = null;
            this.atlas02 = null;

            // Unlike the load loops, this one starts at 0, so it clears the current-page marker
            // along with the unmarked ones.
            for (var i = 0; i < pageMarkers.Length; i++)
            {
                pageMarkers[i].sprite = null;
            }
            closeBtn.sprite = null;

            // The Images are cleared in field-declaration order, not in the order LoadSprites
            // assigns them, but the set of Images is the same.
            tableImg.sprite = null;
            arrowImg.sprite = null;
            cardsImg.sprite = null;

            bidTableImg.sprite = null;
            arrow2Img.sprite = null;
            arrow3Img.sprite = null;

            cards2Img.sprite = null;
            table2Img.sprite = null;

            arrowBidboxImg.sprite = null;
            bidboxSpecialImg.sprite = null;
            bidboxSmallImg.sprite = null;

            arrowHpImg.sprite = null;
            hpCounterImg.sprite = null;

            arrowTapSelectImg.sprite = null;
            bidboxSpecial2Img.sprite = null;
            bidboxEnlargedImg.sprite = null;
            arrowSlideImg.sprite = null;
            arrowBidcardImg.sprite = null;
            table3Img.sprite = null;
            bidcardImg.sprite = null;
            bidboxSpecial3Img.sprite = null;
            bidboxEnlarged2Img.sprite = null;
            arrowHoldImg.sprite = null;

            stopperImg.sprite = null;
            controlImg.sprite = null;
            forcingImg.sprite = null;
            arrowPromisedImg.sprite = null;

            bidinfoImg.sprite = null;
            arrowCardsImg.sprite = null;

            arrowHelpImg.sprite = null;
            helpsImg.sprite = null;

            arrowConfirmImg.sprite = null;
            bidinfo2Img.sprite = null;

            menuIcon.sprite = null;

            arrowIcon.sprite = null;
            helpIcon.sprite = null;
        }
        catch (Exception ex)
        {
            // As in LoadSprites, a throw stops the clearing, so Images after the failing one still
            // hold their sprites; the error is only logged.
            Debug.Log("Error while loading assets. " + ex.ToString());
        }
    }

}
