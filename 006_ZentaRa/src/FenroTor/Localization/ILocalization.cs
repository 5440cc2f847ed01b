using SmartLocalization;

namespace FenroTor.Localization
{
    /// <summary>
    /// A screen's texts: LoadLanguage fills them, OnChangeLanguage refills them when the language
    /// changes.
    /// </summary>
    public interface ILocalization
    {
        void LoadLanguage();
        void OnChangeLanguage(LanguageManager languageManager);
    }
}
