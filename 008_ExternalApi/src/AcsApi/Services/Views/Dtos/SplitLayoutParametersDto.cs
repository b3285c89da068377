/*
 * Cell placement in a split grid; Column, Width, Row and Height are plain ints, so any unset one
 * reads as 0.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class SplitLayoutParametersDto
    {
        public int Column { get; set; }
        public int Width { get; set; }
        public int Row { get; set; }
        public int Height { get; set; }
        public string QualityLevel { get; set; }
        public string DigitalPtzPresetName { get; set; }
        public ViewDto ViewToBeAdded { get; set; }
    }
}
