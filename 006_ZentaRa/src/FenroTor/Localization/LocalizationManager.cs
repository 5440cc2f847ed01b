using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;

namespace FenroTor.Localization{
// clase para la gestión del idioma de la aplicación
// Se encarga de:
// - Cambiar el idioma de la aplicación
// - Cargar los textos de la base de datos
// - Traducir los contenidos de cada pantalla a ese idioma
public class LocalizationManager : MonoBehaviour {
	private const string tracePrefix = "[LOCALIZATION MANAGER] ";
    /// <summary>
    /// Static, so only the first LocalizationManager to wake sets instance and subscribes. Later
    /// copies change nothing, and the handler is added once.
    /// </summary>
    private static bool dataInitiated = false;

	/// <summary>
	/// Every static method here and every screen's Awake read this. It stays null until the first
	/// Awake above has run.
	/// </summary>
	public static LanguageManager instance = null;

	void Awake(){
        if (!dataInitiated)
        {
            instance = LanguageManager.Instance;
            instance.OnChangeLanguage += OnChangeLanguage;
            dataInitiated = true;
        }
	}

	// Función para comprobar si el idioma es soportado por la aplicación
	public static bool CheckLanguage(string _language){
		// Throws if called before instance is set.
		return instance.IsLanguageSupported(_language);
	}
	
	// Función para cambiar el idioma de la aplicación
	// Se carga el fichero de recursos de idioma y la traducción correspondiente
	public static void ChangeLanguage(string _language){
		// An unsupported code is ignored and the current language stays.
		if(CheckLanguage(_language)){
			instance.ChangeLanguage(_language);
		}
	}

	// Función para cambiar el idioma de la aplicación pasando el ISOLang de la enumeración Language
	public static void ChangeLanguage(Language _language){
		ChangeLanguage(LanguageToISOLang(_language));
	}


    // Funciones para asignar un texto de la base de datos a los labels de Texto o Texto puro.
    #region Set Translation
    // Asigna a un label el texto de la base de datos con la clave "traslationKey"
    public static void SetTraslation(TextMeshProUGUI label, string traslationKey) {
        SetTraslation(label, traslationKey, false);
    }

    // Asigna a un label el texto de la base de datos con la clave "traslationKey"
    public static void SetTraslation(TextMeshPro label, string traslationKey) {
        SetTraslation(label, traslationKey, false);
    }

    // Asigna a un label Text el texto de la base de datos con la clave "traslationKey"
    public static void SetTraslation(Text label, string traslationKey) {
        SetTraslation(label, traslationKey, false);
    }

    // Asigna a un label el texto de la base de datos en UpperCase con la clave "traslationKey"
    public static void SetTraslationUpper(TextMeshProUGUI label, string traslationKey) {
        SetTraslation(label, traslationKey, true);
    }

    // Asigna a un label el texto de la base de datos en UpperCase con la clave "traslationKey"
    public static void SetTraslationUpper(TextMeshPro label, string traslationKey) {
        SetTraslation(label, traslationKey, true);
    }

    // Asigna a un label Text el texto de la base de datos en UpperCase con la clave "traslationKey"
    public static void SetTraslationUpper(Text label, string traslationKey) {
        SetTraslation(label, traslationKey, true);
    }

    /// <summary>
    /// The looked-up text is assigned as it is, so an empty result blanks the label. ToUpper
    /// follows the current culture's casing rules.
    /// </summary>
    public static void SetTraslation(TextMeshProUGUI label, string traslationKey, bool forceUpper) {
        string traslattedText = instance.GetTextValue(traslationKey);
        if (forceUpper) {
            traslattedText = traslattedText.ToUpper();
        }
        
        label.text = traslattedText;
    }

    public static void SetTraslation(TextMeshPro label, string traslationKey, bool forceUpper) {
        string traslattedText = instance.GetTextValue(traslationKey);
        if (forceUpper) {
            traslattedText = traslattedText.ToUpper();
        }

        label.text = traslattedText;
    }

    public static void SetTraslation(Text label, string traslationKey, bool forceUpper) {
        string traslattedText = instance.GetTextValue(traslationKey);
        if (forceUpper) {
            traslattedText = traslattedText.ToUpper();
        }

        label.text = traslattedText;
    }
#endregion

    public static string GetText(string translationKey) {
        return instance.GetTextValue(translationKey);
    }
    

    public void OnChangeLanguage(SmartLocalization.LanguageManager thisLanguagueManager) {
	}

	// función para obtener el idioma local
	public static string GetDeviceIsoLang(int i) {
		CultureInfo ci = CultureInfo.CurrentUICulture;
		if (i == 2) {
			return ci.TwoLetterISOLanguageName;
		}else if (i == 3) {
			return ci.ThreeLetterISOLanguageName;
		}

		return string.Empty;
	}

	/// <summary>
	/// Unknown names fall back to "en-US".
	/// </summary>
	public static string SystemLangToISOLang(string _language) {
		switch (_language) {
			case "Spanish":
				return "es-ES";
			case "EnglishGB":
				return "en-GB";
			case "EnglishUS":
				return "en-US";
			case "French":
				return "fr-FR";
			case "Dutch":
				return "nl-NL";
			case "Russian":
				return "ru-RU";
			default:
				return "en-US";
		}
	}

	/// <summary>
	/// Each name is written in its own language. Unknown codes return an empty string.
	/// </summary>
	public static string ISO2ToPrettyName(string _iso2) {
		switch (_iso2) {
			case "es":
				return "Español";
			case "en":
				return "English";
			case "fr":
				return "Français";
			case "nl":
				return "Nederlands";
			case "ru":
				return "ру́сский язы́к";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Both English cultures share one name.
	/// </summary>
	public static string CultureNameToPrettyName(string _cultureName) {
		switch (_cultureName) {
			case "es-ES":
				return "Español";
			case "en-GB":
			case "en-US":
				return "English";
			case "fr-FR":
				return "Français";
			case "nl-NL":
				return "Nederlands";
			case "ru-RU":
				return "ру́сский язы́к";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Unknown codes fall back to Language.EnglishUS.
	/// </summary>
	public static Language ISOLangToLanguage(string _language) {
		switch (_language) {
			case "es-ES":
				return Language.Spanish;
			case "en-GB":
				return Language.EnglishGB;
			case "en-US":
				return Language.EnglishUS;
			case "fr-FR":
				return Language.French;
			case "nl-NL":
				return Language.Dutch;
			case "ru-RU":
				return Language.Russian;
			default:
				return Language.EnglishUS;
		}
	}

	/// <summary>
	/// Feeds ChangeLanguage(Language). Values outside these cases become "en-US".
	/// </summary>
	public static string LanguageToISOLang(Language _language){
		switch(_language){
			case Language.EnglishGB:
				 return "en-GB";
			case Language.EnglishUS:
				 return "en-US";
			case Language.Spanish:
				 return "es-ES";
			case Language.French:
				 return "fr-FR";
			case Language.Dutch:
				 return "nl-NL";
			case Language.Russian:
				return "ru-RU";
			default:
				return "en-US";
		}
	}
}
}
