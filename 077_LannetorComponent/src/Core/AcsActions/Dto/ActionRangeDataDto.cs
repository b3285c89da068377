/*
 * Holds the required lower and upper bounds of an action parameter's range.
 */
namespace Lannetor.Component.Core.AcsActions.Dto
{
    public class ActionRangeDataDto
    {
        public required int Min { get; set; }
        public required int Max { get; set; }
    }
}
