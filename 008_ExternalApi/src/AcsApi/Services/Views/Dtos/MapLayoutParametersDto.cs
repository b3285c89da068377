/*
 * Places an item on a map by position and color, with icon and label styling and an optional
 * nested view.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class MapLayoutParametersDto
    {
        public PositionDto Position { get; set; }
        public string Color { get; set; }
        public IconPropertiesDto IconProperties { get; set; }
        public LabelPropertiesDto LabelProperties { get; set; }
        public ViewDto ViewToBeAdded { get; set; }
    }
}
