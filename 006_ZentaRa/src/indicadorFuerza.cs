/*
 * Shows partnership strength on a semicircle dial. Start loads the dial image for the loaded
 * language, falling back to English, and points the arrow at zero. setFuerzaString reads a number
 * from a fixed offset in the given text, shows that text with part of it in bold, and passes the
 * number on. setFuerza maps the number to 0–180 degrees in three bands split by minimunManga and
 * maximunManga. animateToAngle then tweens the arrow there.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Holoville.HOTween;
using ZentaRa;
using FenroTor.Localization;

public class indicadorFuerza : UnityEngine.MonoBehaviour {
        public UnityEngine.GameObject arrow;
        public Image circleImage;
        public TextMeshProUGUI texto;

        private static Dictionary<string, int> cmp;
        public int minimunManga = 26;
        public int maximunManga = 32;

        // Use this for initialization
        void Start() {
            switch (LocalizationManager.instance.LoadedLanguage) {
            case "en-GB":
                circleImage.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Sprites/Common/Bidding/strength_EN");
                break;
            case "es-ES":
                circleImage.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Sprites/Common/Bidding/strength_ES");
                break;
            case "fr-FR":
                circleImage.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Sprites/Common/Bidding/strength_FR");
                break;
            case "nl-NL":
                circleImage.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Sprites/Common/Bidding/strength_NL");
                break;
            default:
                circleImage.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Sprites/Common/Bidding/strength_EN");
                break;
            }

            resetAngle();
        }

        /// <summary>
        /// z = 90 is the pose that animateToAngle gives an angle of 0.
        /// </summary>
        public void resetAngle() {
            arrow.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0, 0, 90));
        }

        public void setFuerzaString(string fuerza) {
            try {
                int minStringLength = 2;
                // The number starts at index 3 and is two digits if index 4 is a digit, otherwise
                // one. Characters '2','5' there give 25. Strings too short or not numeric there
                // throw, and the catch only logs.
                if (!Char.IsNumber(fuerza[4])) {
                    minStringLength = 1;
                }
                int f = int.Parse(fuerza.Substring(3, minStringLength));
                // Inserts "<b>" at index 2 and "</b>" at the end, so TextMeshPro renders
                // everything from index 2 in bold.
                texto.text = fuerza.Insert(2, "<b>") + "</b>";
                setFuerza(f);
            }
            catch {
                Debug.Log("Error setting fuerza de equipo");
            }
        }

        private void setFuerza(int fuerza) {
            Debug.Log("LA FUERZA ES: " + fuerza);


            float angle = 0;
            // The value is clamped to 0–40. Below 26 it maps to 0–52 degrees, 26 to 32 maps to
            // 56–126, and above 32 maps to 127–180. For example, 29 gives 3/6 × 70 + 56 = 91, and
            // 40 gives 180.
            if (fuerza > 40) {
                fuerza = 40;
            }
            if (fuerza < 0) {
                fuerza = 0;
            }

            if (fuerza < minimunManga) {
                angle = ((float)(fuerza) / (float)minimunManga);
                angle *= 52;
            }
            else if (fuerza <= maximunManga) {
                angle = (float)(fuerza - minimunManga) / (maximunManga - minimunManga);
                angle *= 70;
                angle += 56;
            }
            else {
                angle = (float)(fuerza - maximunManga) / (40 - maximunManga);
                angle *= 53;
                angle += 127;
                Debug.Log(angle);
            }
            animateToAngle((int)angle);
        }

        private void animateToAngle(int angle) {
            if (angle < 0) { angle = 0; }
            if (angle > 180) { angle = 180; }

            // Converts the dial angle to z = 90 − angle, so 0 stays at the reset pose of 90 and
            // 180 becomes -90. The 91 from the example tweens to -1 over 0.75 s.
            angle -= 90;
            angle *= -1;


            HOTween.To(arrow.transform, 0.75f, new TweenParms().Prop("localRotation", new UnityEngine.Vector3(0, 0, angle)).Ease(EaseType.EaseOutSine));
        }
    }
