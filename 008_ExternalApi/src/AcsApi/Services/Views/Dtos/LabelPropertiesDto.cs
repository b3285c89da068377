/*
 * Label styling; Size and Rotation may be null, while the two style flags default to false.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class LabelPropertiesDto
    {
        public double? Size { get; set; }
        public int? Rotation { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderline { get; set; }
    }
}
