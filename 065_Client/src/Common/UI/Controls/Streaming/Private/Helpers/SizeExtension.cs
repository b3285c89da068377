/*
 * Adds an aspect ratio for Size as width divided by height; 1920 by 1080 gives about 1.78.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers;


using System.Windows;


public static class SizeExtension
{
    public static double AspectRatio(this Size size)
    {
        return size.Width / size.Height;
    }
}
