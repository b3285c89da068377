/*
 * Lists the kinds of camera feature parameter: range, options, text, or shapes.
 */
namespace Client.LiveView.CameraFeatures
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
