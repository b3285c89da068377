/*
 * An unchangeable set of one language's phrases and an optional time format, built by
 * LanguageManager. The language code is kept in a private field and is not exposed.
 */
namespace Setup.SendTelemetry.Log;

internal class LanguageData
{
    private readonly SupportedLanguage languageCode;

    /// <summary>
    /// Every argument is stored as given, with no null checks; LanguageManager passes null for
    /// TimeFormat in most languages.
    /// </summary>
    public LanguageData(SupportedLanguage languageCode, string action, string actionStart, string actionEnded, string fatalErrorReturnValue, string errorCode, string timeFormat)
    {
        this.languageCode = languageCode;
        this.Action = action;
        this.ActionStart = actionStart;
        this.ActionEnded = actionEnded;
        this.FatalErrorReturnValue = fatalErrorReturnValue;
        this.ErrorCode = errorCode;
        this.TimeFormat = timeFormat;
    }

    public string Action { get; }

    public string ActionStart { get; }

    public string ActionEnded { get; }

    public string FatalErrorReturnValue { get; }

    public string ErrorCode { get; }

    public string TimeFormat { get; }
}
