/*
 * Holds two string constants, each equal to its own field name.
 */
namespace Client.Themes.Constants;

public static class ResourceNames
{
    public const string YellowLight = "YellowLight";

    public const string YellowDark = "YellowDark";
}
