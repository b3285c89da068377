/*
 * How an icon is drawn: optional size, icon id, name position and coverage area.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class IconPropertiesDto
    {
        public double? Size { get; set; }
        public string IconId { get; set; }
        public string NamePosition { get; set; }
        public CoverageAreaDto CoverageArea { get; set; }
    }
}
