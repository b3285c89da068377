/*
 * Describes one ACS action parameter with localized names and an id. Validation accepts Type only
 * when the whole value is exactly Integer or Enumeration. Range, Options and both defaults are
 * optional.
 */
using Lannetor.Component.Core.Shared;
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.AcsActions.Dto
{

    public class ActionParametersDto
    {
        public required LanguageContainer Names { get; set; }
        public required string Id { get; set; }
        [RegularExpression("Integer|Enumeration")]
        public required string Type { get; set; }
        public ActionRangeDataDto? Range { get; set; }
        public List<ActionOptionsDataDto>? Options { get; set; }
        public string? DefaultOptionId { get; set; }
        public int? DefaultValue { get; set; }
    }
}
