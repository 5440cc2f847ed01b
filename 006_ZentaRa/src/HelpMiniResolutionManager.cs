/*
 * Assigns sprites to the Image components of a mini help popup, choosing atlas files by the
 * density folder in the base class's assetsPath. LoadSprites loads every sprite of an atlas with
 * Resources.LoadAll and routes each one to one or more Images by the sprite's name, so the atlas
 * contents decide which Images get filled. A path containing "1.5Dp" uses one set of atlases and
 * hides partnerCards1Img and partnerCards2Img; any other path uses another set and hides
 * partnerCards3Img to partnerCards5Img. Both paths then read Help_atlasMini last. UnloadSprites
 * drops the atlas arrays and clears the sprites.
 */
using ZentaRa;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public class HelpMiniResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[HELP (mini) RES.MANAGER] - ";

    /// <summary>
    /// These arrays hold the sprites of the last loaded atlases. atlas03 ends up holding
    /// Help_atlasMini after LoadSprites on either path, because that load runs after the branch.
    /// </summary>
    [Header("2D Atlas Sprites")]
    Sprite[] atlas01;
    Sprite[] atlas02;
    Sprite[] atlas03;


    [Header("UI")]
    public Image[] pageMarkers;     //markers for the help pages, ltr
    public Image closeBtn;          //button to close the popup
    public Image tableImg;          //img of the table
    public Image arrowImg;          //img of the arrows
    public Image cardsImg;          //img of the cards

    /// <summary>
    /// These Images share sprites with the ones above: arrowBids goes to all three arrow Images and
    /// table goes to both table Images.
    /// </summary>
    public Image arrow2Img;
    public Image partnerCards1Img;
    public Image partnerCards2Img;
    public Image partnerCards3Img;
    public Image partnerCards4Img;
    public Image partnerCards5Img;
    public Image table1Img;

    public Image arrow3Img;
    public Image hpImg;
    /// <summary>
    /// Each of these takes the sprite whose name matches its letters (C, D, H, S, NT). The switch
    /// in LoadSprites matches case-sensitively.
    /// </summary>
    public Image ntImg, cImg, dImg, hImg, sImg;

    //img in the header
    public Image menuIcon;
    public Image arrowIcon;
    public Image helpIcon;

    public HelpMiniResolutionManager() : base()
    {
    }


    /// <summary>
    /// Loads the sprites from Atlases to Image objects that use them for bid descriptions.
    /// </summary>
    protected override void LoadSprites()
    {
        try
        {
            
            // String.Contains is an ordinal, case-sensitive substring test, so only a path
            // containing exactly "1.5Dp" takes this branch. Every other path, whatever its
            // density, takes the else branch.
            if (assetsPath.Contains("1.5Dp"))
            {
                // On this path the first two partner hand Images are hidden, and hand1 to hand3
                // from HelpMini_atlas02 fill partnerCards3Img to partnerCards5Img instead.
                // Help_atlasMini after the branch still assigns hand1 and hand2 to these hidden
                // Images.
                partnerCards1Img.gameObject.SetActive(false);
                partnerCards2Img.gameObject.SetActive(false);
                // LoadAll returns every sprite stored at that path, such as each slice of an atlas
                // texture. It returns an empty array when nothing is found; the loop then does
                // nothing and the Images keep their current sprites.
                atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas");
                for (int i = 0; i < atlas01.Length; i++)
                {
                    // Names with no case fall to default and are skipped. If two sprites share a
                    // name, the later one in the array wins, because each case overwrites.
                    switch (atlas01[i].name)
                    {
                        case "arrowBids":
                            arrowImg.sprite = atlas01[i];
                            arrow2Img.sprite = atlas01[i];
                            arrow3Img.sprite = atlas01[i];
                            break;
                        case "table":
                            tableImg.sprite = atlas01[i];
                            table1Img.sprite = atlas01[i];
                            break;
                        case "arrow":
                            arrowIcon.sprite = atlas01[i];
                            break;
                        case "pageUnmarked":
                            // The loop starts at 1 because index 0 is the current page and gets
                            // pageActual. With three markers, elements 1 and 2 get this sprite,
                            // whichever of the two names comes first in the atlas.
                            for (int k = 1; k < pageMarkers.Length; k++)
                            {
                                pageMarkers[k].sprite = atlas01[i];
                            }
                            break;
                        case "pageActual":
                            // This throws IndexOutOfRangeException when pageMarkers is empty. The
                            // catch logs it, and the rest of LoadSprites is skipped.
                            pageMarkers[0].sprite = atlas01[i];
                            break;
                        case "close":
                            closeBtn.sprite = atlas01[i];
                            break;
                        case "cards":
                            cardsImg.sprite = atlas01[i];
                            break;
                        case "menu":
                            menuIcon.sprite = atlas01[i];
                            break;
                        case "help":
                            helpIcon.sprite = atlas01[i];
                            break;
                        default:
                            break;
                    }
                }
                // The suit and hp sprites set here can be replaced by Help_atlasMini after the
                // branch, because that atlas uses the same names and is read last.
                atlas02 = Resources.LoadAll<Sprite>(assetsPath + "Help/HelpMini_atlas01");
                for (int i = 0; i < atlas02.Length; i++)
                {
                    switch (atlas02[i].name)
                    {
                        case "C":
                            cImg.sprite = atlas02[i];
                            break;
                        case "D":
                            dImg.sprite = atlas02[i];
                            break;
                        case "H":
                            hImg.sprite = atlas02[i];
                            break;

                        case "S":
                            sImg.sprite = atlas02[i];
                            break;
                      
                        case "NT":
                            ntImg.sprite = atlas02[i];
                            break;

                        case "hp":
                            hpImg.sprite = atlas02[i];
                            break;
                        default:
                            break;
                    }
                }
                // This array is replaced by the Help_atlasMini load after the branch, so atlas03
                // does not keep these hand sprites once LoadSprites ends. The Images still hold
                // them.
                atlas03 = Resources.LoadAll<Sprite>(assetsPath + "Help/HelpMini_atlas02");
                for (int i = 0; i < atlas03.Length; i++)
                {
                    switch (atlas03[i].name)
                    {
                        case "hand1":
                            partnerCards3Img.sprite = atlas03[i];
                            break;
                        case "hand2":
                            partnerCards4Img.sprite = atlas03[i];
                            break;
                        case "hand3":
                            partnerCards5Img.sprite = atlas03[i];
                            break;
                        default:
                            break;
                    }
                }
            }
            else //backup for 1.0 and 2.0 devices
            {
                // On this path the three extra hand Images are hidden. Only hand1 and hand2 from
                // Help_atlasMini fill partnerCards1Img and partnerCards2Img.
                partnerCards3Img.gameObject.SetActive(false);
                partnerCards4Img.gameObject.SetActive(false);
                partnerCards5Img.gameObject.SetActive(false);
                // Here the same sprite names are split over two atlases. Arrows and tables come
                // from Help_atlas01, and page markers, close, cards and header icons come from
                // Help_atlas02.
                atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas01");
                for (int i = 0; i < atlas01.Length; i++)
                {
                    switch (atlas01[i].name)
                    {
                        case "arrowBids":
                            arrowImg.sprite = atlas01[i];
                            arrow2Img.sprite = atlas01[i];
                            arrow3Img.sprite = atlas01[i];
                            break;
                        case "table":
                            tableImg.sprite = atlas01[i];
                            table1Img.sprite = atlas01[i];
                            break;
                        case "arrow":
                            arrowIcon.sprite = atlas01[i];
                            break;
                        default:
                            break;
                    }
                }

                atlas02 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas02");
                for (int i = 0; i < atlas02.Length; i++)
                {
                    switch (atlas02[i].name)
                    {
                        case "pageUnmarked":
                            for (int k = 1; k < pageMarkers.Length; k++)
                            {
                                pageMarkers[k].sprite = atlas02[i];
                            }
                            break;
                        case "pageActual":
                            pageMarkers[0].sprite = atlas02[i];
                            break;
                        case "close":
                            closeBtn.sprite = atlas02[i];
                            break;
                        case "cards":
                            cardsImg.sprite = atlas02[i];
                            break;
                        case "menu":
                            menuIcon.sprite = atlas02[i];
                            break;
                        case "help":
                            helpIcon.sprite = atlas02[i];
                            break;
                        default:
                            break;
                    }
                }

            }

            // This runs on both paths after the branch, so its suit, hp and hand sprites are the
            // ones left on those Images. For a name that also appeared in an earlier atlas, the
            // sprite from this one wins.
            atlas03 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlasMini");
            for (int i = 0; i < atlas03.Length; i++)
            {
                switch (atlas03[i].name)
                {
                    case "C":
                        cImg.sprite = atlas03[i];
                        break;
                    case "D":
                        dImg.sprite = atlas03[i];
                        break;
                    case "H":
                        hImg.sprite = atlas03[i];
                        break;

                    case "S":
                        sImg.sprite = atlas03[i];
                        break;
                 
                    case "NT":
                        ntImg.sprite = atlas03[i];
                        break;

                    case "hand1":
                        partnerCards1Img.sprite = atlas03[i];
                        break;

                    case "hand2":
                        partnerCards2Img.sprite = atlas03[i];
                        break;

                   
                    case "hp":
                        hpImg.sprite = atlas03[i];
                        break;
                    default:
                        break;
                }
            }


        }
        catch (System.Exception e)
        {
            // Any exception, such as one from a null Image field, ends loading at that point.
            // Images assigned before it keep their sprites and are not rolled back.
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
    /// <summary>
    /// Unloads the sprites from Image objects.
    /// </summary>
    protected override void UnloadSprites()
    {
        // Sets sprite references to null so these Images no longer hold the loaded sprites. The
        // arrays atlas01 to atlas03 are dropped as well.
        try
        {
            // SetActive calls made by LoadSprites are not undone here, so the partner Images
            // hidden there stay hidden.
            atlas01 = null;
            atlas02 = null;
            atlas03 = null;

            //inside backgr panel
            for (int i = 0; i < pageMarkers.Length; i++)
            {
                // Unlike the load loops, this one starts at 0, so every marker is cleared,
                // including the current page.
                pageMarkers[i].sprite = null;
            }
            closeBtn.sprite = null;

            //img of cards
            tableImg.sprite = null;
            arrowImg.sprite = null;
            cardsImg.sprite = null;
            partnerCards1Img.sprite = null;
            partnerCards2Img.sprite = null;
            partnerCards3Img.sprite = null;
            partnerCards4Img.sprite = null;
            partnerCards5Img.sprite = null;
            arrow2Img.sprite = null; 
            arrow3Img.sprite = null;
            hpImg.sprite = null;
            table1Img.sprite = null;
            ntImg.sprite = null;
            cImg.sprite = null;
            dImg.sprite = null;
            hImg.sprite = null;
            sImg.sprite = null;

            //header
            menuIcon.sprite = null;
            arrowIcon.sprite = null;
            helpIcon.sprite = null;
        }
        catch (System.Exception e)
        {
            // This is reached when an Image field is null. The lines after the failing one do not
            // run, so those Images keep their sprites. The message text is the same as in
            // LoadSprites.
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
}
