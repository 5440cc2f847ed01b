/*
 * Static helpers for string and enum conversions, card value text, contract result arithmetic,
 * screen-point raycasts, collider toggling and black-overlay fades tweened with HOTween. Some
 * process-wide state lives here: lastScene is written by setLastScene and read by scapeKey to go
 * back on Escape, and the newsletter flag is set by setNewsletter. The suit and month helpers
 * behave the same as their counterparts in Tools. Each fade helper pairs its overlay instance with
 * a destroy method that finds it again by its fixed object name.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using System;
using ZentaRa;
using ZentaRa.Model;
using ZentaRa.Client;
using FenroTor;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using TMPro;
using UnityEngine.UI;

namespace GameUtils
{
    public class Functions
    {
        public static bool receiveNewsletter = true;
        public static string lastScene;
        public static bool isLoading;

        // transforms a string in the specific tableColor
        public static tableColor TableColorToTableColor(string _tableColor)
        {
            // Compares against each tableColor name exactly and case-sensitively; unknown text,
            // including null, falls back to Green.
            foreach (tableColor table in Enum.GetValues(typeof(tableColor)))
            {
                if (_tableColor == table.ToString())
                {
                    return table;
                }
            }
            return tableColor.Green;
        }

        // transform a FollowSuit in to Suit
        public static ZentaRa.Model.Suit FollowSuitToSuit(FollowSuit fs)
        {
            if (fs == FollowSuit.None)
            {
                throw new System.ArgumentException("FollowSuit.None can not be converted to Suit.", "fs");
            }
            return (ZentaRa.Model.Suit)fs;
        }

        // transform a Suit in to FollowSuit
        public static FollowSuit SuitToFollowSuit(ZentaRa.Model.Suit s)
        {
            return (FollowSuit)s;
        }

        // translate the three letter month names (Feb) in a date
        public static string ThreeMonthTranslate(string date)
        {
            string _date = date;

            foreach (FenroTor.Definitions.months3 m in Enum.GetValues(typeof(FenroTor.Definitions.months3)))
            {
                if (_date.Contains(m.ToString()))
                {
                    _date = _date.Replace(m.ToString(), FenroTor.Localization.LocalizationManager.instance.GetTextValue("general." + m.ToString()).Substring(0, 3));
                }
            }
            return _date;
        }

        // translate the full month names (February) in a date
        public static string MonthTranslate(string date)
        {
            string _date = date;
            if (_date.Length == 3)
            {
                return ThreeMonthTranslate(date);
            }

            foreach (FenroTor.Definitions.months3 m in Enum.GetValues(typeof(FenroTor.Definitions.months3)))
            {
                if (_date.Contains(m.ToString()))
                {
                    ZentaRa.Debug.Log(((FenroTor.Definitions.months)m).ToString());
                    _date = _date.Replace(((FenroTor.Definitions.months)m).ToString(), FenroTor.Localization.LocalizationManager.instance.GetTextValue("general." + m.ToString()));
                }
            }
            return _date;
        }

        // converts between games mode to match
        public static FenroTor.Definitions.gamesMode gameTypeToGamesMode(GameType gt)
        {
            // Any GameType not listed gives gamesMode.none.
            FenroTor.Definitions.gamesMode result = FenroTor.Definitions.gamesMode.none;
            switch (gt)
            {
                case GameType.Blitz:
                    result = FenroTor.Definitions.gamesMode.blitz;
                    break;
                case GameType.Duel:
                    result = FenroTor.Definitions.gamesMode.duel;
                    break;
                case GameType.Master:
                    result = FenroTor.Definitions.gamesMode.master;
                    break;
                case GameType.League:
                    result = FenroTor.Definitions.gamesMode.league;
                    break;
                case GameType.Mini:
                    result = FenroTor.Definitions.gamesMode.mini;
                    break;
            }

            return result;
        }

        // converts the game mode between matches
        public static GameType gamesModeToGameType(FenroTor.Definitions.gamesMode gm)
        {
            // Both mini and practiseMini become Mini, so converting back yields mini. An unlisted
            // mode returns default(GameType), the enum's zero value.
            GameType result = default(GameType);
            switch (gm)
            {
                case FenroTor.Definitions.gamesMode.blitz:
                    result = GameType.Blitz;
                    break;
                case FenroTor.Definitions.gamesMode.duel:
                    result = GameType.Duel;
                    break;
                case FenroTor.Definitions.gamesMode.master:
                    result = GameType.Master;
                    break;
                case FenroTor.Definitions.gamesMode.league:
                    result = GameType.League;
                    break;
                case FenroTor.Definitions.gamesMode.mini:
                case FenroTor.Definitions.gamesMode.practiseMini:
                    result = GameType.Mini;
                    break;
            }

            return result;
        }

        // know the height an object at below the mesh renderers of the children
        public static float objectHeigth(GameObject g)
        {
            // The bounds start empty at the origin. The first renderer found, on the object itself
            // or on a direct child (grandchildren are not visited), replaces them instead of being
            // merged, so the origin is not pulled into the box. The result is the world-space
            // height, or 0 when there is no renderer.
            Bounds combinedBounds = new Bounds();
            if (g.GetComponent<Renderer>())
            {
                combinedBounds = g.GetComponent<Renderer>().bounds;
            }
            foreach (Transform _transform in g.transform)
            {
                if (_transform.GetComponent<Renderer>())
                {
                    if (combinedBounds.extents == Vector3.zero) combinedBounds = _transform.GetComponent<Renderer>().bounds;
                    else
                        combinedBounds.Encapsulate(_transform.GetComponent<Renderer>().bounds);
                }
            }
            return combinedBounds.size.y;
        }

        // calculates the score for SU based on the contract and the done
        public static int calculateResult(int contract, int done)
        {
            // The tricks needed are the contract level plus 6, so a positive result counts
            // overtricks and a negative one undertricks. Example: level 4 with 11 tricks made
            // gives 11 - 10 = 1, and with 9 made it gives -1.
            int contratoSubido = contract + 6;
            return done - contratoSubido;
        }

        // press the button without using collider messages
        public static Collider2D btnPressCollider(Vector3 posicion)
        {
            // Casts a ray from Camera.main through the screen point and returns the first 2D
            // collider it meets, or null. With no main camera in the scene, Camera.main is null
            // and this throws.
            Ray _ray = Camera.main.ScreenPointToRay(posicion);
            RaycastHit2D hit = Physics2D.GetRayIntersection(_ray);
            if (hit)
            {
                return hit.collider;
            }
            return null;
        }

        // press the button without using collider messages
        public static Collider btnPressCollider3D(Vector3 posicion)
        {
            // The 3D counterpart uses Physics.Raycast with unlimited distance and returns the
            // nearest collider hit, or null.
            Ray _ray = Camera.main.ScreenPointToRay(posicion);
            RaycastHit hit;
            if (Physics.Raycast(_ray, out hit))
            {
                return hit.collider;
            }
            return null;
        }

        // works if a escape key is pressed to return to the previous scene
        public static void scapeKey()
        {
            // GetKeyDown is true only on the frame the key goes down, so this must be called every
            // frame, such as from Update. It loads whatever name setLastScene stored last.
            if (Input.GetKeyDown(KeyCode.Escape))
                Application.LoadLevel(lastScene);
        }

        // register the previous scene
        public static void setLastScene(string scene)
        {
            lastScene = scene;
        }

        // allows you to know if a player wants a newsletter with news about the game
        public static void setNewsletter(bool newsletter)
        {
            receiveNewsletter = newsletter;
        }

        // transform the number 11,12, 13 and 14 to J,Q,K y A
        public static string valueToText(int value)
        {
            // Values 11 to 14 become J, Q, K and A, other values above 10 give an empty string,
            // and 0 gives "-". Everything else, negatives included, is printed as its number.
            // Example: 12 gives "Q" and 7 gives "7".
            if (value > 10)
            {
                switch (value)
                {
                    case 11:
                        return "J";
                    case 12:
                        return "Q";
                    case 13:
                        return "K";
                    case 14:
                        return "A";
                    default:
                        return string.Empty;
                }
            }
            else if (value == 0)
            {
                return "-";
            }
            return string.Empty + value;
        }
        // fadeIn black from 1 to 0 alpha
        public static void fadeIn(float duration)
        {
            // Spawns the blackFadeIn prefab at z -7 and tweens its tk2dSprite to white with alpha
            // 0. The fixed name lets destroyFadeIn find and remove it when the tween completes.
            GameObject black = (GameObject)GameObject.Instantiate(Resources.Load("blackFadeIn"));
            black.name = "blackFadeIn";
            black.transform.localPosition = new Vector3(0, 0, -7);
            HOTween.To(black.GetComponent<tk2dSprite>(), duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0)).OnComplete(destroyFadeIn));
        }

        public static void destroyFadeIn()
        {
            // GameObject.Find returns one active object with the name, so if two overlays are
            // alive at once, each call destroys only one.
            UnityEngine.Object.Destroy(GameObject.Find("blackFadeIn"));
        }

        // fadeOut black from 0 to 1 alpha
        public static void fadeOut(tk2dSprite tofade, float duration)
        {
            // Spawns the blackFadeOut overlay but tweens the sprite passed in, not the overlay, to
            // opaque white. On completion the overlay is destroyed by name.
            GameObject black = (GameObject)GameObject.Instantiate(Resources.Load("blackFadeOut"));
            black.name = "blackFadeOut";
            black.transform.localPosition = new Vector3(0, 0, -7);
            HOTween.To(tofade, duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1)).OnComplete(destroyFadeOut));
        }

        public static void destroyFadeOut()
        {
            UnityEngine.Object.Destroy(GameObject.Find("blackFadeOut"));
        }

        // fadeOut and change the scene
        public static void fadeOutLoad(string scene, float duration)
        {
            GameObject black = (GameObject)GameObject.Instantiate(Resources.Load("blackFadeOut"));
            black.name = "blackFadeOut";
            black.transform.localPosition = new Vector3(0, 0, -7);
            // The scene loads only from the tween's completion callback, after the overlay has
            // reached full opacity.
            HOTween.To(black.GetComponent<tk2dSprite>(), duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1)).OnComplete(delegate() { Application.LoadLevel(scene); }));
        }

        // creates a prefab that controls
        public static void alertStateConnection()
        {
            // Renaming replaces Unity's default "(Clone)"-suffixed instance name with
            // stateConnectionGO.
            GameObject topbar = (GameObject)GameObject.Instantiate(Resources.Load("topbarPulldownChat"));
            topbar.name = "stateConnectionGO";
        }

        // disables all child colliders
        public static void deactivateAllChildColliders(GameObject go)
        {
            // Passing true includes inactive objects, and GetComponentsInChildren also returns
            // components on go itself. Only BoxCollider is affected; other collider types keep
            // their state.
            BoxCollider[] colliders = go.GetComponentsInChildren<BoxCollider>(true);
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
            }
        }

        // activates all child colliders
        public static void activateAllChildColliders(GameObject go)
        {
            // Mirror of deactivateAllChildColliders with the same scope: go and all its
            // descendants, active or not.
            BoxCollider[] colliders = go.GetComponentsInChildren<BoxCollider>(true);
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = true;
            }
        }

        public static string getNameSpriteCategory(ZentaRa.Model.LeagueType category)
        {
            // Builds a sprite name from the league type's enum name followed by "White".
            return category.ToString() + "White";
        }
    }
}
