namespace Telvonex.Vehicle.Data.Common.Model;


using Newtonsoft.Json;

/// <summary>
/// A container for description and title, which can be bound to one language.
/// </summary>
internal record LanguageContainer
{
    /// <summary>
    /// Gets the description/title in Arabic.
    /// </summary>
    [JsonProperty("ar")]
    public string Ar { get; init; } = default!;

    /// <summary>
    /// Gets the description/title in Simplified Chinese.
    /// </summary>
    [JsonProperty("zh-Hans")]
    public string ZhHans { get; init; } = default!;

    /// <summary>
    /// Gets the description/title in Traditional Chinese.
    /// </summary>
    [JsonProperty("zh-Hant")]
    public string ZhHant { get; init; } = default!;

    /// <summary>
    /// Gets the description/title in Czech.
    /// </summary>
    [JsonProperty("cs")]
    public string Cs { get; init; } = default!;

    /// <summary>
    /// Gets the description/title in Dutch.
    /// </summary>
    [JsonProperty("nl")]
    public string Nl { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Finnish.
    /// </summary>
    [JsonProperty("fi")]
    public string Fi { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in French.
    /// </summary>
    [JsonProperty("fr")]
    public string Fr { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in German.
    /// </summary>
    [JsonProperty("de")]
    public string De { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Hebrew.
    /// </summary>
    [JsonProperty("he")]
    public string He { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Italian.
    /// </summary>
    [JsonProperty("it")]
    public string It { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Japanese.
    /// </summary>
    [JsonProperty("ja")]
    public string Ja { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Korean.
    /// </summary>
    [JsonProperty("ko")]
    public string Ko { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Persian.
    /// </summary>
    [JsonProperty("fa")]
    public string Fa { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Polish.
    /// </summary>
    [JsonProperty("pl")]
    public string Pl { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Portuguese (Brazil).
    /// </summary>
    [JsonProperty("pt-BR")]
    public string Pt { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Russian.
    /// </summary>
    [JsonProperty("ru")]
    public string Ru { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Spanish.
    /// </summary>
    [JsonProperty("es")]
    public string Es { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Thai.
    /// </summary>
    [JsonProperty("th")]
    public string Th { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Turkish.
    /// </summary>
    [JsonProperty("tr")]
    public string Tr { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Vietnamese.
    /// </summary>
    [JsonProperty("vi")]
    public string Vi { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Swedish.
    /// </summary>
    [JsonProperty("sv")]
    public string Sv { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in English.
    /// </summary>
    [JsonProperty("en")]
    public string En { get; set; } = default!;

    /// <summary>
    /// Gets the description/title in Romanian.
    /// </summary>
    [JsonProperty("ro")]
    public string Ro { get; set; } = default!;
}
