/*
 * Holds one selectable option for an action parameter: an id and its localized names.
 */
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsActions.Dto
{
    public class ActionOptionsDataDto
    {
        public required string Id { get; set; }
        public required LanguageContainer Names { get; set; }
    }
}
