/*
 * Fills the installer's LANGUAGES combo box and selects the entry that matches the product
 * language. PopulateLanguageComboBox adds one temporary ComboBox row per culture in Languages,
 * with the two-letter code as value and the native name as label. It then adds Traditional
 * Chinese, Simplified Chinese and Brazilian Portuguese under their full codes. Both actions then
 * set the thread culture from the ProductLanguage LCID and map it to a code present among the
 * rows. An unlisted two-letter code falls back to en.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionLanguages
    {
        /// <summary>
        /// These full culture names serve as lookup keys in GetLanguageCode; the last three are
        /// also combo box values.
        /// </summary>
        private const string ChineseHk = "zh-HK";
        private const string ChineseCn = "zh-CN";
        private const string ChineseTw = "zh-TW";
        private const string ChineseTraditional = "zh-Hant";
        private const string ChineseSimplified = "zh-Hans";
        private const string Portuguese = "pt-BR";

        // Culture names - https://docs.microsoft.com/en-us/openspecs/windows_protocols/ms-ossiptal/835ad295-f816-4281-8d8a-426843057c23
        private readonly static string[] Languages = new[] { "ar-SA", "cs-CZ", "de-DE", "en-US", "es-ES", "fa-IR", "fi-FI", "fr-FR", "he-IL", "it-IT", "ja-JP", "ko-KR", "nl-NL", "pl-PL", "ro-RO", "ru-RU", "sv-SE", "th-TH", "tr-TR", "vi-VN" };

        /// <summary>
        /// Order column value for the next inserted row. It is static, so it keeps counting across
        /// calls in the same process and is 1 only for the very first row.
        /// </summary>
        private static int index = 1;

        /// <summary>
        /// Wix action to initialize language drop down.
        /// </summary>
        [CustomAction]
        public static ActionResult PopulateLanguageComboBox(Session session)
        {
            foreach (string languageCode in Languages)
            {
                var culture = CultureInfo.GetCultureInfo(languageCode);
                AddLanguageComboBox(session, culture.NativeName, culture.TwoLetterISOLanguageName);
            }

            // These are added with full codes because GetLanguageCode returns full codes for them,
            // and no entry in Languages starts with these codes.
            AddLanguageComboBox(session, CultureInfo.GetCultureInfo(ChineseTraditional).NativeName, ChineseTraditional);
            AddLanguageComboBox(session, CultureInfo.GetCultureInfo(ChineseSimplified).NativeName, ChineseSimplified);
            AddLanguageComboBox(session, CultureInfo.GetCultureInfo(Portuguese).NativeName, Portuguese);

            SetSelectedLanguage(session);

            return ActionResult.Success;
        }

        /// <summary>
        /// Wix action to select language for quiet install
        /// </summary>
        [CustomAction]
        public static ActionResult SetLanguageCodeNoUi(Session session)
        {
            SetSelectedLanguage(session);

            return ActionResult.Success;
        }

        // Change LANGUAGES property value to select language in dropdown menu
        private static void SetSelectedLanguage(Session session)
        {
            // ProductLanguage is a numeric LCID, so 1031 yields de-DE. An unparsable value leaves
            // the current thread culture as it is.
            if (int.TryParse(session["ProductLanguage"], out int productLanguage))
            {
                var newCulture = CultureInfo.GetCultureInfo(productLanguage);
                session.Log("SetSelectedLanguage: Current culture: {0} New Culture: {1}", Thread.CurrentThread.CurrentCulture.Name, newCulture.Name);
                Thread.CurrentThread.CurrentCulture = newCulture;
            }

            string languageCode = GetLanguageCode(Thread.CurrentThread.CurrentCulture);
            // Examples: de-DE maps to de, which prefixes de-DE, giving de. zh-TW maps to zh-Hant,
            // which matches nothing but has length 7, so it is kept. da-DK maps to da, which
            // matches nothing and has length 2, so en is used.
            session["LANGUAGES"] = Languages.Any(s => s.StartsWith(languageCode, StringComparison.InvariantCultureIgnoreCase))
                ? languageCode
                : languageCode.Length == 2 ? "en" : languageCode;
        }

        // Mapping of culture codes to our translation files
        private static string GetLanguageCode(CultureInfo cultureInfo) =>
            cultureInfo.Name switch
            {
                ChineseHk or ChineseTw => ChineseTraditional,
                ChineseCn => ChineseSimplified,
                Portuguese => Portuguese,
                _ => cultureInfo.TwoLetterISOLanguageName
            };

        /// <summary>
        /// Record fields 1 to 4 follow the ComboBox table columns Property, Order, Value and Text.
        /// InsertTemporary adds the row for this session only, without saving it to the database.
        /// </summary>
        private static void AddLanguageComboBox(Session session, string text, string value)
        {
            using (var view = session.Database.OpenView("SELECT * FROM ComboBox"))
            {
                view.Execute();
                using (var record = session.Database.CreateRecord(22))
                {
                    record.SetString(1, "LANGUAGES");
                    record.SetInteger(2, index);
                    record.SetString(3, value);
                    record.SetString(4, text);
                    view.Modify(ViewModifyMode.InsertTemporary, record);
                }
            }

            index++;
        }
    }
}
