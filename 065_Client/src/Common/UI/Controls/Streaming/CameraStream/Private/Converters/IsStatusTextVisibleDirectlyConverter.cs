/*
 * Computes immediate status-text visibility from five bound values in order: playback mode active,
 * recording failed, dim for motion, current dimmed state (nullable), and should be dimmed. A wrong
 * count or unset values yield Binding.DoNothing. The motion branches match
 * IsDimmingBorderVisibleConverter, but here playback mode matters only outside motion dimming.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private.Converters
{
    internal class IsStatusTextVisibleDirectlyConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 5 || values.Any((object value) => value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            bool isPlaybackModeActive = (bool)values[0];
            bool hasRecordingFailed = (bool)values[1];
            bool shouldCameraVideoBeDimmedForMotion = (bool)values[2];
            bool? isCameraVideoDimmed = (bool?)values[3];
            bool shouldCameraVideoBeDimmed = (bool)values[4];

            if (!shouldCameraVideoBeDimmedForMotion)
            {
                // Without motion dimming, playback mode or a failed recording suppresses the text
                // even when dimming is wanted.
                return shouldCameraVideoBeDimmed && !isPlaybackModeActive && !hasRecordingFailed;
            }

            if (!isCameraVideoDimmed.HasValue)
            {
                return shouldCameraVideoBeDimmed;
            }

            return isCameraVideoDimmed == false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
