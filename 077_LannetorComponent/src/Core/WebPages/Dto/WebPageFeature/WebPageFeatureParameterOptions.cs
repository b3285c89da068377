/*
 * One selectable option of a feature parameter: an id with localized names.
 */
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.WebPages.Dto.WebPageFeature;
public class WebPageFeatureParameterOptions
{
    public required string Id { get; set; }
    
    public required LanguageContainer Names { get; set; }
}
