using Lannetor.Component.Core.Zone.Dto;
using System.Globalization;
using Lannetor.Component.Properties.Translations;

namespace Lannetor.Component.Core.Shared.Utils;

/// <summary>
/// Utility class to assist with string translations
/// These Translations get delivered through resources without any namespace or container class,
/// therefore we translate them to localized string of the server or a default.
/// </summary>
public static class LocalizationUtils
{
    /// <summary>
    /// Prepended to the free paging label, presumably so it sorts or compares differently from
    /// plain text while looking the same.
    /// </summary>
    private const string ZeroWidthSpace = "\u200B";

    /// <summary>
    /// Localized the given key of the <see cref="Localization"/> resource file by the 
    /// given server language code or given default text.
    /// </summary>
    /// <param name="resourceKey"> The key in the translation resource file.</param>
    /// <param name="serverLanguageCode"> The language the server is currently using.</param>
    /// <param name="parameters">If the given string has {0}, {1}, etc. The following parameters are used to replace these placeholders.</param>
    /// <returns> The localized value or the default value of the given key.</returns>
    public static string GetStringInServerCultureOrDefault(string resourceKey, string serverLanguageCode,
        object[]? parameters = null)
    {
        // Throws CultureNotFoundException when the code is not a valid culture name; an empty
        // string gives the invariant culture.
        var culture = new CultureInfo(serverLanguageCode);
        var resourceString = Localization.ResourceManager.GetString(resourceKey, culture);

        // A missing resource falls back to the key itself, and the key is then used as the format
        // string, so a key with braces can throw FormatException when parameters are given.
        return parameters != null ? string.Format(resourceString ?? resourceKey, parameters) : resourceString ?? resourceKey;
    }

    /// <summary>
    /// Localized the given key of the <see cref="Localization"/> resource file to English.
    /// </summary>
    /// <param name="resourceKey"> The key in the translation resource file.</param>
    /// <param name="parameters">If the given string has {0}, {1}, etc. The following parameters are used to replace these placeholders.</param>
    /// <returns> The English localized value or the default value of the given key.</returns>
    public static string GetStringInEnglishOrDefault(string resourceKey, object[]? parameters = null)
    {
        // The neutral "en" culture, so lookups fall back through the resource manager's normal
        // culture chain.
        var culture = new CultureInfo("en");
        var resourceString = Localization.ResourceManager.GetString(resourceKey, culture);

        return parameters != null ? string.Format(resourceString ?? resourceKey, parameters) : resourceString ?? resourceKey;
    }

    /// <summary>
    /// Get label for zone dropdown
    /// </summary>
    /// <param name="zone">Zone to get label for</param>
    /// <returns>Label for the zone</returns>
    public static LanguageContainer LocalizedOrDefaultZoneName(this ZoneTreeNode zone)
    {
        // The free paging zone is matched by this fixed id before the parent check, so it never
        // gets the root "AllZones" label.
        if (zone.Id == "zon_1_freepaging")
        {
            return new LanguageContainer("AllZonesFreePaging").Prepend(ZeroWidthSpace);
        }
        // Only the root zone has no parent and is labelled "AllZones"; every child uses its folder
        // structure name.
        return zone.Parent != null ? new LanguageContainer(zone.FolderStructureName) : new LanguageContainer("AllZones");
    }
}
