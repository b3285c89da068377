namespace Setup.SendTelemetry.Log;

/// <summary>
/// The installer languages whose log markers LanguageManager knows.
/// </summary>
internal enum SupportedLanguage
{
    Arabic,
    ChineseHongKong,
    ChineseSimplified,
    Czech,
    Dutch,
    English,
    EnglishUs,
    Finnish,
    French,
    German,
    Hebrew,
    Italian,
    Japanese,
    Korean,
    Polish,
    Portuguese,
    Romanian,
    Russian,
    Spanish,
    Swedish,
    Thai,
    Turkish,
}
