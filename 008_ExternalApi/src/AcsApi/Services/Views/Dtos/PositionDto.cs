/*
 * X and Y as nullable doubles, set by the constructor and changeable afterwards.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class PositionDto
    {
        public PositionDto(double? x, double? y)
        {
            X = x;
            Y = y;
        }

        public double? X { get; set; }
        public double? Y { get; set; }
    }
}
