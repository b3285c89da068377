/*
 * Turns an OSD configuration into the label shown for it in a list. The label is the name of its
 * text type, or its own text for a plain-text OSD. Any other input leaves the target unchanged,
 * and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.OsdSettings;

internal class OsdListItemDisplayConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not OnvifOsdConfigurationDto osd)
        {
            return Binding.DoNothing;
        }

        var osdTypeString = osd.TextType.ToString();

        // For example, a Plain OSD with text "Entrance" shows "Entrance", while a Plain OSD with
        // blank text shows "Plain".
        if (osd.TextType == OsdTextTypeDto.Plain && !string.IsNullOrWhiteSpace(osd.Text))
        {
            osdTypeString = osd.Text;
        }

        return osdTypeString;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
