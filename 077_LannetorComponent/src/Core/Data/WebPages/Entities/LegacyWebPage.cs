using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.Data.WebPages.Entities;

/// <summary>
/// Provides a method for information on a web page link, including the key, the URI, the aamKey, and a
/// user-friendly name.
/// </summary>
public class LegacyWebPage
{
    /// <summary>
    /// A unique identifier for the web page in UUID format.
    /// </summary>
    [Key] public required string Id { get; set; }
    
    /// <summary>
    /// A human-readable name for the web page
    /// </summary>
    public required string Name { get; set; }
    
    /// <summary>
    /// The link to put in the navigation sidebar
    /// </summary>
    public required string Key { get; set; }
    
    /// <summary>
    /// The share key used when accessing the page without a session token on external applications
    /// </summary>
    public required string AamKey { get; set; }
    
    /// <summary>
    /// The URI for the web page
    /// </summary>
    public required string Uri { get; set; }
    
    /// <summary>
    /// Converts a legacy row into the mapped WebPage by copying all five fields one to one, so Id
    /// and AamKey are carried over unchanged. A field added to WebPage must also be set here,
    /// because its required members make this initializer fail to compile otherwise.
    /// </summary>
    public static implicit operator WebPage(LegacyWebPage legacyWebPage) =>
        new()
        {
            Id = legacyWebPage.Id, Name = legacyWebPage.Name, Key = legacyWebPage.Key,
            AamKey = legacyWebPage.AamKey, Uri = legacyWebPage.Uri
        };
}
