/*
 * Static helpers that write a translation from LocalizationManager.instance into a TextMeshProUGUI
 * label, in upper case if asked.
 */
using System;
using UnityEngine;
using SmartLocalization;
using TMPro;

// funciones estáticas para mostrar el idioma elegido por el cliente
public static class LanguageHelper {

    public static void setTraslation(TMPro.TextMeshProUGUI label, string traslationKey) {
        setTraslation(label, traslationKey, false);
    }

    public static void setTraslationUpper(TMPro.TextMeshProUGUI label, string traslationKey) {
        setTraslation(label, traslationKey, true);
    }

    public static void setTraslation(TMPro.TextMeshProUGUI label, string traslationKey, bool forceUpper) {
        string traslattedText = FenroTor.Localization.LocalizationManager.instance.GetTextValue(traslationKey);
        // The null check keeps ToUpper from running on a missing translation.
        if (forceUpper && traslattedText != null)
        {
            traslattedText = traslattedText.ToUpper();
        }

        // A null or empty translation leaves the label's current text in place.
        if (!string.IsNullOrEmpty(traslattedText))
        {
            label.text = traslattedText;
        }
    }
}
