using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lannetor.Component.Core.Data.WebPages.Entities;

/// <summary>
/// Provides a method for information on a web page link, including the key, the URI, the aamKey, and a
/// user-friendly name.
/// </summary>
[Table("web_page")]
public class WebPage
{
    /// <summary>
    /// A unique identifier for the web page in UUID format.
    /// </summary>
    [Key]
    [Column("id")]
    public required string Id { get; set; }
    
    /// <summary>
    /// A human-readable name for the web page
    /// </summary>
    [Column("name")] 
    public required string Name { get; set; }
    
    /// <summary>
    /// The link to put in the navigation sidebar
    /// </summary>
    [Column("key")]
    public required string Key { get; set; }
    
    /// <summary>
    /// The share key used when accessing the page without a session token on external applications
    /// </summary>
    [Column("aam_key")]
    public required string AamKey { get; set; }
    
    /// <summary>
    /// The URI for the web page
    /// </summary>
    [Column("uri")]
    public required string Uri { get; set; }
}
