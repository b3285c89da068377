/*
 * Builds a lookup from each supported language to its fixed phrases. The dictionary starts empty
 * and is filled only when Init runs, so readers must call Init first. Each entry is created by
 * PopulateLanguageData, which writes through the indexer.
 */
namespace Setup.SendTelemetry.Log;

using System.Collections.Generic;

internal class LanguageManager
{
    /// <summary>
    /// The live dictionary is exposed, so callers can add or replace entries after Init.
    /// </summary>
    public Dictionary<SupportedLanguage, LanguageData> LanguageDictionary { get; } = new();

    /// <summary>
    /// Calling Init again rebuilds the same entries in place, because the indexer overwrites
    /// existing keys instead of throwing.
    /// </summary>
    public void Init()
    {
        this.PopulateAllLanguageDatas();
    }

    private void PopulateAllLanguageDatas()
    {
        // The Arabic phrases begin with two U+200F right-to-left marks, and some have a leading or
        // trailing space; these characters are part of the stored text.
        this.PopulateLanguageData(SupportedLanguage.Arabic, "\u200F\u200Fالإجراء ", "\u200F\u200Fبدء الإجراء", "\u200F\u200Fانتهى الإجراء ", "القيمة المرجعة 3", " رمز الخطأ", null);
        this.PopulateLanguageData(SupportedLanguage.Czech, "Akce", "Začátek akce", "Akce ukončena", "Návratová hodnota: 3", "Kód chyby", null);
        // In each entry the fifth argument is that language's phrase containing the digit 3, such
        // as "Rückgabewert 3" here.
        this.PopulateLanguageData(SupportedLanguage.German, "Aktion", "Aktion gestartet um", "Aktion beendet um", "Rückgabewert 3", "Fehlercode", null);
        this.PopulateLanguageData(SupportedLanguage.English, "Action", "Action start", "Action ended", "Return value 3", "error code", null);
        // English and EnglishUs are separate keys with identical phrases.
        this.PopulateLanguageData(SupportedLanguage.EnglishUs, "Action", "Action start", "Action ended", "Return value 3", "error code", null);
        this.PopulateLanguageData(SupportedLanguage.Spanish, "Acción", "La acción se inició a las", "La acción terminó a las", "Valor devuelto 3", "El código de error", null);
        this.PopulateLanguageData(SupportedLanguage.Finnish, "Toiminto", "Toiminto alkoi", "Toiminto päättyi", "Palautusarvo 3", "Virhekoodi", null);
        // Only French and Hebrew supply a time format: French puts a U+00A0 no-break space before
        // the colon, and Hebrew puts a U+200F mark there. Every other language gets null.
        this.PopulateLanguageData(SupportedLanguage.French, "Action", "Début de l'action", "Fin de l'action", "Valeur renvoyée\u00A0: 3", "Le code d'erreur", "HH:mm:ss\u00A0:");
        this.PopulateLanguageData(SupportedLanguage.Italian, "Azione", "Inizio azione", "Fine azione", "Valore restituito 3", "Il codice di errore è", null);
        // The Hebrew phrases also carry a trailing space on "action ended" and a leading space on
        // the error code text.
        this.PopulateLanguageData(SupportedLanguage.Hebrew, "פעולה", "תחילת הפעולה", "סיום הפעולה ", "ערך החזרה 3", " קוד השגיאה הוא", "HH:mm:ss\u200F:");
        this.PopulateLanguageData(SupportedLanguage.Japanese, "アクション", "アクション開始", "アクション終了", "戻り値 3", "エラー コードは、", null);
        this.PopulateLanguageData(SupportedLanguage.Korean, "작업", "작업 시작", "작업 끝", "반환 값 3", "오류 코드", null);
        this.PopulateLanguageData(SupportedLanguage.Dutch, "Actie", "Actie gestart", "Actie beëindigd", "Retourwaarde 3", "Foutcode", null);
        this.PopulateLanguageData(SupportedLanguage.Polish, "Akcja", "Uruchomienie akcji", "Zakończenie akcji", "Wartość zwrócona 3", "Kod błędu to", null);
        this.PopulateLanguageData(SupportedLanguage.Portuguese, "Ação", "Início da ação", "Término da ação", "Valor de retorno 3", "Código de erro", null);
        this.PopulateLanguageData(SupportedLanguage.Romanian, "Acţiune", "Începe acțiunea", "Acțiunea sa încheiat", "Valoarea returnată 3", "cod de eroare", null);
        this.PopulateLanguageData(SupportedLanguage.Russian, "Действие", "Начало действия", "Действие закончено", "Код возврата 3", "Код ошибки", null);
        this.PopulateLanguageData(SupportedLanguage.Swedish, "Åtgärd", "Åtgärden startades", "Åtgärden avslutades", "Returvärde 3", "Felkod", null);
        this.PopulateLanguageData(SupportedLanguage.Thai, "การกระทำ", "การกระทำเริ่มทำงาน", "การกระทำสิ้นสุด", "ค่าที่ส่งกลับ 3", "รหัสข้อผิดพลาดคือ", null);
        this.PopulateLanguageData(SupportedLanguage.Turkish, "Eylem", "Eylem başladı", "Eylem sona erdi", "Dönen değer 3", "Hata kodu", null);
        this.PopulateLanguageData(SupportedLanguage.ChineseSimplified, "操作", "操作开始", "操作结束", "返回值 3", "错误码", null);
        this.PopulateLanguageData(SupportedLanguage.ChineseHongKong, "動作", "動作開始", "動作結束", "傳回值 3", "錯誤碼為", null);
    }

    /// <summary>
    /// Creates one LanguageData and stores it under its code. A repeated code replaces the earlier
    /// entry instead of throwing, so the last call for a language wins.
    /// </summary>
    private void PopulateLanguageData(SupportedLanguage languageCode, string action, string actionStart, string actionEnded, string fatalErrorReturnValue, string errorCode, string timeFormat = null)
    {
        LanguageData languageData = new(languageCode, action, actionStart, actionEnded, fatalErrorReturnValue, errorCode, timeFormat);
        this.LanguageDictionary[languageCode] = languageData;
    }
}
