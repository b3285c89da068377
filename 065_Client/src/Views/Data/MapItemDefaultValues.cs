/*
 * Collects the default settings for map items: label and icon sizes, colors, field-of-view range,
 * width and rotation, name line limit, and on/off flags for coverage areas, direction arrows and
 * recording indicators. All values are static readonly fields, fixed when the type initializes.
 */
namespace Client.Views.Data
{
  public static class MapItemDefaultValues
  {
    public static readonly double DefaultLabelSize = 0.05;
    public static readonly System.Windows.Media.Color DefaultColor = System.Windows.Media.Color.FromRgb(205, 205, 205);
    public static readonly System.Windows.Media.Color DefaultFovColor = System.Windows.Media.Color.FromRgb(0, 157, 220);
    public static readonly double DefaultIconSize = 0.035;
    public static readonly double DefaultFovRange = 0.075;
    public static readonly int DefaultFovWidth = 80;
    public static readonly int DefaultFovRotation = 45;
    /// <summary>
    /// Static initializers run in textual order, so these channel bytes must stay below
    /// DefaultColor and DefaultFovColor; otherwise they would read a zeroed Color. Here they give
    /// 205, 205, 205.
    /// </summary>
    public static readonly byte DefaultColorR = DefaultColor.R;
    public static readonly byte DefaultColorG = DefaultColor.G;
    public static readonly byte DefaultColorB = DefaultColor.B;
    /// <summary>
    /// Split from DefaultFovColor, giving 0, 157, 220.
    /// </summary>
    public static readonly byte DefaultFovColorR = DefaultFovColor.R;
    public static readonly byte DefaultFovColorG = DefaultFovColor.G;
    public static readonly byte DefaultFovColorB = DefaultFovColor.B;
    /// <summary>
    /// Coverage area, direction arrow and activity flashing all start off.
    /// </summary>
    public static readonly bool DefaultShowCoverageArea = false;
    public static readonly bool DefaultShowDirectionArrow = false;
    public static readonly bool DefaultCoverageAreaFlashOnActivity = false;
    public static readonly int DefaultMaxNameLines = 2;
    /// <summary>
    /// The recording indicators default to shown, in full size.
    /// </summary>
    public static readonly bool DefaultShowRecordingIndicators = true;
    public static readonly bool DefaultShowVideoRecordingIndicator = true;
    public static readonly bool DefaultShowMotionRecordingIndicator = true;
    public static readonly bool DefaultShowObjectDetectionRecordingIndicator = true;
    public static readonly bool DefaultShowActionRuleRecordingIndicator = true;
    public static readonly bool DefaultSmallRecordingIndicators = false;
  }
}
