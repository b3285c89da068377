/*
 * One feature parameter with localized names and a required options list. Type defaults to
 * "Enumeration" unless set.
 */
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.WebPages.Dto.WebPageFeature;
public class WebPageFeatureParameters
{
    public required LanguageContainer Names { get; set; }

    public string Type { get; set; } = "Enumeration";

    public required string Id { get; set; }

    public required List<WebPageFeatureParameterOptions> Options { get; set; }
}
