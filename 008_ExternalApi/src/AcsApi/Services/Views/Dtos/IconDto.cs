/*
 * Pairs an icon id with its SVG markup, held as a string.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class IconDto
    {
        public string IconId { get; set; }
        public string SvgData { get; set; }
    }
}
