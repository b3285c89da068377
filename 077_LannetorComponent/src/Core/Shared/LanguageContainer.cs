/*
 * Holds one text in 23 cultures, one property per culture code, serialized under those codes as
 * JSON names. Construction, including JSON deserialization through the marked constructor, treats
 * the given string as a resource key and fills every culture from the Localization resources,
 * falling back to the key itself. The Prepend and Append overloads then edit all cultures in place
 * and return the same instance, so calls chain; ToDictionary and ToString read the result out.
 */
using System.Globalization;
using System.Text.Json.Serialization;
using Lannetor.Component.Properties.Translations;

namespace Lannetor.Component.Core.Shared;

public class LanguageContainer
{
    /// <summary>
    /// System.Text.Json binds the JSON "en" value to this parameter. Other culture properties
    /// present in the JSON are then set through their setters and replace the looked-up values,
    /// while absent ones keep them.
    /// </summary>
    [JsonConstructor]
    public LanguageContainer(string en)
    {
        // Every culture, English included, goes through the resource lookup, so En ends up as the
        // English resource for the key, not necessarily the key text.
        Ar = GetLocalizedString(en, "ar");
        Cs = GetLocalizedString(en, "cs");
        De = GetLocalizedString(en, "de");
        En = GetLocalizedString(en, "en");
        Es = GetLocalizedString(en, "es");
        Fa = GetLocalizedString(en, "fa");
        Fi = GetLocalizedString(en, "fi");
        Fr = GetLocalizedString(en, "fr");
        He = GetLocalizedString(en, "he");
        It = GetLocalizedString(en, "it");
        Ja = GetLocalizedString(en, "ja");
        Ko = GetLocalizedString(en, "ko");
        Nl = GetLocalizedString(en, "nl");
        Pl = GetLocalizedString(en, "pl");
        // Regional and script codes are passed as written; the JSON names and dictionary keys use
        // the same spelling.
        PtBr = GetLocalizedString(en, "pt-BR");
        Ro = GetLocalizedString(en, "ro");
        Ru = GetLocalizedString(en, "ru");
        Sv = GetLocalizedString(en, "sv");
        Th = GetLocalizedString(en, "th");
        Tr = GetLocalizedString(en, "tr");
        Vi = GetLocalizedString(en, "vi");
        ZhHans = GetLocalizedString(en, "zh-Hans");
        ZhHant = GetLocalizedString(en, "zh-Hant");
    }
    
    [JsonPropertyName("ar")]
    public string Ar { get; set; }
    
    [JsonPropertyName("cs")]
    public string Cs { get; set; }
    
    [JsonPropertyName("de")]
    public string De { get; set; }
    
    [JsonPropertyName("en")]
    public string En { get; set; }
    
    [JsonPropertyName("es")]
    public string Es { get; set; }
    
    [JsonPropertyName("fa")]
    public string Fa { get; set; }
    
    [JsonPropertyName("fi")]
    public string Fi { get; set; }
    
    [JsonPropertyName("fr")]
    public string Fr { get; set; }
    
    /// <summary>
    /// He is the only property declared nullable; ToDictionary and the concatenation methods treat
    /// a null text in any culture as empty.
    /// </summary>
    [JsonPropertyName("he")]
    public string? He { get; set; }
    
    [JsonPropertyName("it")]
    public string It { get; set; }
    
    [JsonPropertyName("ja")]
    public string Ja { get; set; }
    
    [JsonPropertyName("ko")]
    public string Ko { get; set; }
    
    [JsonPropertyName("nl")]
    public string Nl { get; set; }
    
    [JsonPropertyName("pl")]
    public string Pl { get; set; }
    
    [JsonPropertyName("pt-BR")]
    public string PtBr { get; set; }
    
    [JsonPropertyName("ro")]
    public string Ro { get; set; }
    
    [JsonPropertyName("ru")]
    public string Ru { get; set; }
    
    [JsonPropertyName("sv")]
    public string Sv { get; set; }
    
    [JsonPropertyName("th")]
    public string Th { get; set; }
    
    [JsonPropertyName("tr")]
    public string Tr { get; set; }
    
    [JsonPropertyName("vi")]
    public string Vi { get; set; }
    
    [JsonPropertyName("zh-Hans")]
    public string ZhHans { get; set; }
    
    [JsonPropertyName("zh-Hant")]
    public string ZhHant { get; set; }

    /// <summary>
    /// Interpolating or printing an instance yields only the English text.
    /// </summary>
    public override string ToString()
    {
        return En;
    }

    /// <summary>
    /// Builds a new dictionary on each call, keyed like the JSON names, and replaces null text with
    /// an empty string so no value is null.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
        return new Dictionary<string, string>()
        {
            { "ar", Ar ?? "" },
            { "cs", Cs ?? "" },
            { "de", De ?? "" },
            { "en", En ?? "" },
            { "es", Es ?? "" },
            { "fa", Fa ?? "" },
            { "fi", Fi ?? "" },
            { "fr", Fr ?? "" },
            { "he", He ?? "" },
            { "it", It ?? "" },
            { "ja", Ja ?? "" },
            { "ko", Ko ?? "" },
            { "nl", Nl ?? "" },
            { "pl", Pl ?? "" },
            { "pt-BR", PtBr ?? "" },
            { "ro", Ro ?? "" },
            { "ru", Ru ?? "" },
            { "sv", Sv ?? "" },
            { "th", Th ?? "" },
            { "tr", Tr ?? "" },
            { "vi", Vi ?? "" },
            { "zh-Hans", ZhHans ?? "" },
            { "zh-Hant", ZhHant ?? "" }
        };
    }

    /// <summary>
    /// ResourceManager falls back through parent cultures to the neutral resources when a culture
    /// has no entry. Only when the key is missing everywhere does it return null, and then the key
    /// itself is used, e.g. an unknown key "Foo" gives "Foo" in every culture.
    /// </summary>
    private static string GetLocalizedString(string name, string cultureInfo)
    {
        return Localization.ResourceManager.GetString(name, new CultureInfo(cultureInfo)) ?? name;
    }

    /// <summary>
    /// Mutates this instance by putting the same prefix before every culture's text, e.g. En "Zone"
    /// with "1. " becomes "1. Zone". A null operand concatenates as empty.
    /// </summary>
    public LanguageContainer Prepend(string prepend)
    {
        Ar = prepend + Ar;
        Cs = prepend + Cs;
        De = prepend + De;
        En = prepend + En;
        Es = prepend + Es;
        Fa = prepend + Fa;
        Fi = prepend + Fi;
        Fr = prepend + Fr;
        He = prepend + He;
        It = prepend + It;
        Ja = prepend + Ja;
        Ko = prepend + Ko;
        Nl = prepend + Nl;
        Pl = prepend + Pl;
        PtBr = prepend + PtBr;
        Ro = prepend + Ro;
        Ru = prepend + Ru;
        Sv = prepend + Sv;
        Th = prepend + Th;
        Tr = prepend + Tr;
        Vi = prepend + Vi;
        ZhHans = prepend + ZhHans;
        ZhHant = prepend + ZhHant;

        return this;
    }

    /// <summary>
    /// Pairs cultures by code, so each culture is prefixed with the other container's text for that
    /// same culture. The argument is left unchanged.
    /// </summary>
    public LanguageContainer Prepend(LanguageContainer prepend)
    {
        Ar = prepend.Ar + Ar;
        Cs = prepend.Cs + Cs;
        De = prepend.De + De;
        En = prepend.En + En;
        Es = prepend.Es + Es;
        Fa = prepend.Fa + Fa;
        Fi = prepend.Fi + Fi;
        Fr = prepend.Fr + Fr;
        He = prepend.He + He;
        It = prepend.It + It;
        Ja = prepend.Ja + Ja;
        Ko = prepend.Ko + Ko;
        Nl = prepend.Nl + Nl;
        Pl = prepend.Pl + Pl;
        PtBr = prepend.PtBr + PtBr;
        Ro = prepend.Ro + Ro;
        Ru = prepend.Ru + Ru;
        Sv = prepend.Sv + Sv;
        Th = prepend.Th + Th;
        Tr = prepend.Tr + Tr;
        Vi = prepend.Vi + Vi;
        ZhHans = prepend.ZhHans + ZhHans;
        ZhHant = prepend.ZhHant + ZhHant;

        return this;
    }

    /// <summary>
    /// Suffix form of Prepend(string), mutating and returning this, e.g. Append(":") turns En
    /// "Zone" into "Zone:".
    /// </summary>
    public LanguageContainer Append(string append)
    {
        Ar = Ar + append;
        Cs = Cs + append;
        De = De + append;
        En = En + append;
        Es = Es + append;
        Fa = Fa + append;
        Fi = Fi + append;
        Fr = Fr + append;
        He = He + append;
        It = It + append;
        Ja = Ja + append;
        Ko = Ko + append;
        Nl = Nl + append;
        Pl = Pl + append;
        PtBr = PtBr + append;
        Ro = Ro + append;
        Ru = Ru + append;
        Sv = Sv + append;
        Th = Th + append;
        Tr = Tr + append;
        Vi = Vi + append;
        ZhHans = ZhHans + append;
        ZhHant = ZhHant + append;

        return this;
    }

    /// <summary>
    /// Appends culture by culture, e.g. En "A" with the other's En "B" gives "AB", while De gets
    /// the other's De text.
    /// </summary>
    public LanguageContainer Append(LanguageContainer append)
    {
        Ar = Ar + append.Ar;
        Cs = Cs + append.Cs;
        De = De + append.De;
        En = En + append.En;
        Es = Es + append.Es;
        Fa = Fa + append.Fa;
        Fi = Fi + append.Fi;
        Fr = Fr + append.Fr;
        He = He + append.He;
        It = It + append.It;
        Ja = Ja + append.Ja;
        Ko = Ko + append.Ko;
        Nl = Nl + append.Nl;
        Pl = Pl + append.Pl;
        PtBr = PtBr + append.PtBr;
        Ro = Ro + append.Ro;
        Ru = Ru + append.Ru;
        Sv = Sv + append.Sv;
        Th = Th + append.Th;
        Tr = Tr + append.Tr;
        Vi = Vi + append.Vi;
        ZhHans = ZhHans + append.ZhHans;
        ZhHant = ZhHant + append.ZhHant;

        return this;
    }
}
