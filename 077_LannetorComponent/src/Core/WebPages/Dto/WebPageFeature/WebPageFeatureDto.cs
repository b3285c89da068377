/*
 * One named feature with an enabled flag and its parameters. Type defaults to "Feature", and
 * Parameters must be assigned but may be empty.
 */
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.WebPages.Dto.WebPageFeature;
public class WebPageFeatureDto
{
    public required string Id { get; set; }
    
    public required LanguageContainer Names { get; set; }
    
    public required bool IsEnabled { get; set; }
    
    public string Type { get; set; } = "Feature";

    public required List<WebPageFeatureParameters> Parameters { get; set; }
}
