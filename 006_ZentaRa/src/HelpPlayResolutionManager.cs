/*
 * Assigns sprites to the many Image components of a help popup covering table views and signals,
 * choosing atlases by the density folder in the base class's assetsPath. LoadSprites loads each
 * atlas with Resources.LoadAll and dispatches every sprite by name through a switch, where one
 * name can feed several Images, such as playTable for four table Images. A path containing "1.5Dp"
 * reads Help_atlas plus two signal atlases. Any other path reads Help_atlas01, Help_atlas02 and
 * Help_atlasSignals, which hold the same names split differently. UnloadSprites drops the arrays
 * and clears the sprites, and both methods log exceptions instead of passing them on.
 */
using ZentaRa;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public class HelpPlayResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[HELP (play) RES.MANAGER] - ";

    /// <summary>
    /// These arrays are kept from the last LoadSprites. atlas02 is filled only on the non-1.5Dp
    /// path and atlasSignals02 only on the 1.5Dp path, so the unused one keeps what it held before,
    /// which is null until it is first set. atlasSignals01 holds HelpSignals_atlas01 on one path
    /// and Help_atlasSignals on the other.
    /// </summary>
    [Header("2D Atlas Sprites")]
    Sprite[] atlas01; // help_atlas
    Sprite[] atlas02; // help_atlas2

    //signals
    Sprite[] atlasSignals01;
    Sprite[] atlasSignals02;

    [Header("UI -> to be resized")]
    public Image[] pageMarkers;     //markers for the help pages, ltr
    public Image closeBtn;          //button to close the popup

    //general
    public Image playTableImg;      //img of table
    public Image cardImg;           //img of a card figure
    /// <summary>
    /// Four table Images share the playTable sprite and five arrowHp Images share the arrowHp
    /// sprite. Adding another copy means adding it to the matching case in both branches of
    /// LoadSprites, and clearing it in UnloadSprites.
    /// </summary>
    public Image playTable2Img;
    public Image bidSummaryImg;

    public Image arrowHpImg;
    public Image arrowHp2Img;
    public Image playTable3Img;
    public Image lastTrickImg;

    public Image surrenderClaimImg;
    public Image arrowHp3Img;
    public Image arrowHp4Img;
    public Image playTable4Img;
    public Image scoreHolderImg;
    public Image arrowHp5Img;

    //signals
    public Image sequenceImg;
    /// <summary>
    /// Each signal Image takes the sprite whose name matches its field name; for example, likeSImg
    /// gets likeS and partnersImg gets partner. The four bracket Images share the single bracket
    /// sprite.
    /// </summary>
    public Image singletonImg;
    public Image doubletonImg;
    public Image secondImg;
    public Image fourthImg;
    public Image partnersImg;
    public Image bracket1Img;
    public Image bracket2Img;
    public Image thirdImg;
    public Image fifthImg;
    public Image likeSImg;
    public Image likeDImg;
    public Image likeCImg;
    public Image likeHImg;
    public Image bracket3Img;
    public Image dislikeSImg;
    public Image dislikeDImg;
    public Image dislikeCImg;
    public Image dislikeHImg;
    public Image bracket4Img;
    public Image oddImg;
    public Image evenImg;

    //img in the header
    public Image menuIcon;
    public Image arrowIcon;
    public Image helpIcon;

    public HelpPlayResolutionManager() : base()
    {
    }


    /// <summary>
    /// Loads the sprites from Atlases to Image objects that use them for bid descriptions.
    /// </summary>
    protected override void LoadSprites()
    {
        try
        {
            // Contains is an ordinal, case-sensitive substring test. Only paths containing "1.5Dp"
            // use the layout built on Help_atlas; all others fall through to the else branch.
            if (assetsPath.Contains("1.5Dp"))
            {
                // On this path Help_atlas holds all the general sprites, so arrows, tables, footer
                // and header are all matched in one switch.
                atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas");
                for (int i = 0; i < atlas01.Length; i++)
                {
                    // Names without a case are skipped. If names repeat, the later sprite wins,
                    // because each case overwrites. Matching is case-sensitive, so "PlayTable"
                    // would not match.
                    switch (atlas01[i].name)
                    {
                        //common
                        case "arrow":
                            arrowIcon.sprite = atlas01[i];
                            break;

                        // One sprite fills all five arrowHp Images. A missing arrowHp name leaves
                        // all five unchanged.
                        case "arrowHp":
                            arrowHpImg.sprite = atlas01[i];
                            arrowHp2Img.sprite = atlas01[i];
                            arrowHp3Img.sprite = atlas01[i];
                            arrowHp4Img.sprite = atlas01[i];
                            arrowHp5Img.sprite = atlas01[i];
                            break;

                        //th upper prt
                        case "playTable":
                            // All four table Images show the same sprite. Each is a separate
                            // Image, so each one has to be set.
                            playTableImg.sprite = atlas01[i];
                            playTable2Img.sprite = atlas01[i];
                            playTable3Img.sprite = atlas01[i];
                            playTable4Img.sprite = atlas01[i];
                            break;
                        case "card":
                            cardImg.sprite = atlas01[i];
                            break;
                        case "bidSummary":
                            bidSummaryImg.sprite = atlas01[i];
                            break;
                        case "lastTrick":
                            lastTrickImg.sprite = atlas01[i];
                            break;
                        case "claimSurrender":
                            surrenderClaimImg.sprite = atlas01[i];
                            break;
                        case "scoreHolder":
                            scoreHolderImg.sprite = atlas01[i];
                            break;

                        //footer
                        case "pageUnmarked":
                            // This skips index 0, the current page. With four markers, elements 1
                            // to 3 get the unmarked sprite and element 0 gets pageActual below, so
                            // the result does not depend on which name comes first in the atlas.
                            for (int k = 1; k < pageMarkers.Length; k++)
                            {
                                pageMarkers[k].sprite = atlas01[i];
                            }
                            break;
                        case "pageActual":
                            // This throws if pageMarkers is empty. The exception ends LoadSprites,
                            // so neither signal atlas is read, and it is logged.
                            pageMarkers[0].sprite = atlas01[i];
                            break;
                        case "close":
                            closeBtn.sprite = atlas01[i];
                            break;

                        //header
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

                // On this path the signals are split over two atlases: the position and
                // like/dislike sprites are here, and the rest are in HelpSignals_atlas02.
                atlasSignals01 = Resources.LoadAll<Sprite>(assetsPath + "Help/HelpSignals_atlas01");
                for (int i = 0; i < atlasSignals01.Length; i++)
                {
                    switch (atlasSignals01[i].name)
                    {
                        //upper part
                        case "second":
                            secondImg.sprite = atlasSignals01[i];
                            break;
                        case "fourth":
                            fourthImg.sprite = atlasSignals01[i];
                            break;
                        case "third":
                            thirdImg.sprite = atlasSignals01[i];
                            break;
                        case "fifth":
                            fifthImg.sprite = atlasSignals01[i];
                            break;

                        case "likeC":
                            likeCImg.sprite = atlasSignals01[i];
                            break;
                        case "likeS":
                            likeSImg.sprite = atlasSignals01[i];
                            break;
                        case "likeH":
                            likeHImg.sprite = atlasSignals01[i];
                            break;
                        case "likeD":
                            likeDImg.sprite = atlasSignals01[i];
                            break;

                        case "dislikeC":
                            dislikeCImg.sprite = atlasSignals01[i];
                            break;
                        case "dislikeS":
                            dislikeSImg.sprite = atlasSignals01[i];
                            break;
                        case "dislikeH":
                            dislikeHImg.sprite = atlasSignals01[i];
                            break;
                        case "dislikeD":
                            dislikeDImg.sprite = atlasSignals01[i];
                            break;                      

                        default:
                            break;
                    }
                }

                // This atlas holds sequence, singleton, doubleton, partner, odd, even and bracket.
                // A name missing from it leaves its Image's sprite unchanged.
                atlasSignals02 = Resources.LoadAll<Sprite>(assetsPath + "Help/HelpSignals_atlas02");
                for (int i = 0; i < atlasSignals02.Length; i++)
                {
                    switch (atlasSignals02[i].name)
                    {
                        //lower part
                        case "sequence":
                            sequenceImg.sprite = atlasSignals02[i];
                            break;
                        case "singleton":
                            singletonImg.sprite = atlasSignals02[i];
                            break;
                        case "doubleton":
                            doubletonImg.sprite = atlasSignals02[i];
                            break;

                        case "partner":
                            partnersImg.sprite = atlasSignals02[i];
                            break;

                        case "odd":
                            oddImg.sprite = atlasSignals02[i];
                            break;
                        case "even":
                            evenImg.sprite = atlasSignals02[i];
                            break;

                        case "bracket":
                            // One bracket sprite serves all four bracket Images.
                            bracket1Img.sprite = atlasSignals02[i];
                            bracket2Img.sprite = atlasSignals02[i];
                            bracket3Img.sprite = atlasSignals02[i];
                            bracket4Img.sprite = atlasSignals02[i];
                            break;

                        default:
                            break;
                    }
                }

            }
            else //backup for 1.0 and 2.0 devices
            {
                // In this fallback layout, Help_atlas01 holds the arrows, tables and other play
                // images. The footer and header sprites come from Help_atlas02 below.
                atlas01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas01");
                for (int i = 0; i < atlas01.Length; i++)
                {
                    switch (atlas01[i].name)
                    {
                        //common
                        case "arrow":
                            arrowIcon.sprite = atlas01[i];
                            break;

                        // This case matches the 1.5Dp branch, so the five arrowHp Images get the
                        // same treatment on either layout.
                        case "arrowHp":
                            arrowHpImg.sprite = atlas01[i];
                            arrowHp2Img.sprite = atlas01[i];
                            arrowHp3Img.sprite = atlas01[i];
                            arrowHp4Img.sprite = atlas01[i];
                            arrowHp5Img.sprite = atlas01[i];
                            break;

                        //th upper prt
                        case "playTable":
                            playTableImg.sprite = atlas01[i];
                            playTable2Img.sprite = atlas01[i];
                            playTable3Img.sprite = atlas01[i];
                            playTable4Img.sprite = atlas01[i];
                            break;
                        case "card":
                            cardImg.sprite = atlas01[i];
                            break;
                        case "bidSummary":
                            bidSummaryImg.sprite = atlas01[i];
                            break;
                        case "lastTrick":
                            lastTrickImg.sprite = atlas01[i];
                            break;
                        case "claimSurrender":
                            surrenderClaimImg.sprite = atlas01[i];
                            break;
                        case "scoreHolder":
                            scoreHolderImg.sprite = atlas01[i];
                            break;
                        default:
                            break;
                    }
                }

                // Only footer and header names are matched here; any other sprite in this atlas is
                // skipped.
                atlas02 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlas02");
                for (int i = 0; i < atlas02.Length; i++)
                {
                    switch (atlas02[i].name)
                    {
                        //footer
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

                        //header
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

                // On this path a single signal atlas holds every signal name, so its switch
                // combines the cases of both signal switches in the 1.5Dp branch, and
                // atlasSignals02 is not loaded.
                atlasSignals01 = Resources.LoadAll<Sprite>(assetsPath + "Help/Help_atlasSignals");
                for (int i = 0; i < atlasSignals01.Length; i++)
                {
                    switch (atlasSignals01[i].name)
                    {
                        //lower part
                        case "sequence":
                            sequenceImg.sprite = atlasSignals01[i];
                            break;
                        case "singleton":
                            singletonImg.sprite = atlasSignals01[i];
                            break;
                        case "doubleton":
                            doubletonImg.sprite = atlasSignals01[i];
                            break;                         

                        //upper part
                        case "second":
                            secondImg.sprite = atlasSignals01[i];
                            break;
                        case "fourth":
                            fourthImg.sprite = atlasSignals01[i];
                            break;
                        case "third":
                            thirdImg.sprite = atlasSignals01[i];
                            break;
                        case "fifth":
                            fifthImg.sprite = atlasSignals01[i];
                            break;

                        // The sprite name is "partner", not "partners", so the atlas must use the
                        // singular name for partnersImg to be filled.
                        case "partner":
                            partnersImg.sprite = atlasSignals01[i];
                            break;

                        case "likeC":
                            likeCImg.sprite = atlasSignals01[i];
                            break;
                        case "likeS":
                            likeSImg.sprite = atlasSignals01[i];
                            break;
                        case "likeH":
                            likeHImg.sprite = atlasSignals01[i];
                            break;
                        case "likeD":
                            likeDImg.sprite = atlasSignals01[i];
                            break;

                        case "dislikeC":
                            dislikeCImg.sprite = atlasSignals01[i];
                            break;
                        case "dislikeS":
                            dislikeSImg.sprite = atlasSignals01[i];
                            break;
                        case "dislikeH":
                            dislikeHImg.sprite = atlasSignals01[i];
                            break;
                        case "dislikeD":
                            dislikeDImg.sprite = atlasSignals01[i];
                            break;

                        case "odd":
                            oddImg.sprite = atlasSignals01[i];
                            break;
                        case "even":
                            evenImg.sprite = atlasSignals01[i];
                            break;

                        case "bracket":
                            bracket1Img.sprite = atlasSignals01[i];
                            bracket2Img.sprite = atlasSignals01[i];
                            bracket3Img.sprite = atlasSignals01[i];
                            bracket4Img.sprite = atlasSignals01[i];
                            break;

                        default:
                            break;
                    }
                }
            }

        }
        catch (System.Exception e)
        {
            // An exception, such as one from an unassigned Image, stops loading where it happens.
            // Sprites already set stay on their Images, and later atlases are not read.
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
    /// <summary>
    /// Unloads the sprites from Image objects.
    /// </summary>
    protected override void UnloadSprites()
    {
        // Clears the sprite references and the atlas arrays, so nothing keeps the loaded sprites.
        try
        {
            // All four arrays are cleared whichever layout was loaded.
            atlas01 = null;
            atlas02 = null;
            atlasSignals01 = null;
            atlasSignals02 = null;

            //inside backgr panel
            for (int i = 0; i < pageMarkers.Length; i++)
            {
                // Unlike the load loops, this one starts at 0, so the current-page marker is
                // cleared too.
                pageMarkers[i].sprite = null;
            }

            closeBtn.sprite = null;


            //img of the table
            playTableImg.sprite = null;
            cardImg.sprite = null;
            playTable2Img.sprite = null;
            bidSummaryImg.sprite = null;
            arrowHpImg.sprite = null;
            arrowHp2Img.sprite = null;
            playTable3Img.sprite = null;
            lastTrickImg.sprite = null;
            surrenderClaimImg.sprite = null;
            arrowHp3Img.sprite = null;
            arrowHp4Img.sprite = null;
            playTable4Img.sprite = null;
            scoreHolderImg.sprite = null;
            arrowHp5Img.sprite = null;

            //signals
            sequenceImg.sprite = null;
            singletonImg.sprite = null;
            doubletonImg.sprite = null;
            secondImg.sprite = null;
            fourthImg.sprite = null;
            thirdImg.sprite = null;
            fifthImg.sprite = null;
            partnersImg.sprite = null;
            likeSImg.sprite = null;
            likeDImg.sprite = null;
            likeCImg.sprite = null;
            likeHImg.sprite = null;
            dislikeSImg.sprite = null;
            dislikeDImg.sprite = null;
            dislikeCImg.sprite = null;
            dislikeHImg.sprite = null;
            oddImg.sprite = null;
            evenImg.sprite = null;

            //header
            menuIcon.sprite = null;
            arrowIcon.sprite = null;
            helpIcon.sprite = null;
        }
        catch (System.Exception e)
        {
            // This is reached when a field is null. The lines after the failing one do not run, so
            // those Images keep their sprites.
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
}
