using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.WebPages.Dto.WebPageResponse;
/// <summary>
/// One web page as returned by the client.
/// </summary>
public class WebPageDataDto
{
	public required WebPageIdDto WebPageId { get; set; }
	
	public required string Uri { get; set; }

	public required string PluginId { get; set; }

	public required LanguageContainer Names { get; set; }

	/// <summary>
	/// Defaults to a container built from an empty string, so a missing value is not null unless
	/// set so.
	/// </summary>
	public LanguageContainer? Tooltips { get; set; } = new("");

    /// <summary>
    /// The help topic id for the web page helptext in the web UI
    /// </summary>
    public string HelpTopicId { get; init; } = string.Empty;

    public required Icon Icon { get; set; }
	
}
