/*
 * Places one view inside a container, with separate slots for split, sequence and map layout
 * settings; each slot can in turn carry a nested ViewDto.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class LayoutItemDto
    {
        public string LayoutItemId { get; set; }
        public string ViewId { get; set; }
        public string ViewType { get; set; }
        public SplitLayoutParametersDto SplitLayoutParameters { get; set; }
        public SequenceLayoutParametersDto SequenceLayoutParameters { get; set; }
        public MapLayoutParametersDto MapLayoutParameters { get; set; }
    }
}
