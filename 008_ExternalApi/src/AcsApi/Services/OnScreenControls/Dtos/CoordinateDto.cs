/*
 * Holds two doubles that are set only through the constructor, since both setters are private.
 */
namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    public class CoordinateDto
    {
        public CoordinateDto(double item1, double item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public double Item1 { get; private set; }
        public double Item2 { get; private set; }
    }
}
