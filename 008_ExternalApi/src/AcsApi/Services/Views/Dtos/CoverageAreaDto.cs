/*
 * Coverage area settings; every member is nullable, so an unset value stays null instead of zero
 * or false.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class CoverageAreaDto
    {
        public double? Range { get; set; }
        public int? Width { get; set; }
        public string Color { get; set; }
        public int? Rotation { get; set; }
        public bool? FlashOnActivity { get; set; }
    }
}
