/*
 * Holds the resource key string for the copy icon template.
 */
using System.Windows;

namespace Admin.Themes.Svg;

public static class IconKeys
{
    public static string CopyIconTemplate => "CopyIconTemplate";
}
