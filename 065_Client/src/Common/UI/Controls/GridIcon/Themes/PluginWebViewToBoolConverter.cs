/*
 * WPF binding converter that yields true only when the bound value is a WebpageViewFrame whose
 * WebPageId is set. Any other value, including null, yields false, and converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Views.Data;

namespace Client.Common.UI.Controls.GridIcon.Themes
{
    public class PluginWebViewToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var webpageViewFrame = value as WebpageViewFrame;

            return webpageViewFrame != null && webpageViewFrame.WebPageId != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
