/*
 * Kinds of feature parameter, from ranges and options to geometric shapes.
 */
namespace Client.LiveView.CameraFeatures.Private
{
    public enum ParameterType
    {
        Range,
        MultiOption,
        String,
        Coordinate,
        Line,
        Box,
        Polygon
    }
}
