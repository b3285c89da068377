/*
 * Decides whether the dimming border over a camera video is shown, from six bound values in fixed
 * order: playback mode active, started in playback, started in live, dim for motion, current
 * dimmed state (nullable), and should be dimmed. A wrong count or an unset value yields
 * Binding.DoNothing, and active playback mode always hides the border.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private.Converters
{
    internal class IsDimmingBorderVisibleConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 6 || values.Any((object value) => value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            bool isPlaybackModeActive = (bool)values[0];

            if (isPlaybackModeActive)
            {
                return false;
            }

            bool isCameraVideoStartedInPlaybackMode = (bool)values[1];
            bool isCameraVideoStartedInLiveMode = (bool)values[2];
            bool shouldCameraVideoBeDimmedForMotion = (bool)values[3];
            bool? isCameraVideoDimmed = (bool?)values[4];
            bool shouldCameraVideoBeDimmed = (bool)values[5];

            // Without motion dimming, the border shows only when dimming is wanted and the video
            // has not started in either mode.
            if (!shouldCameraVideoBeDimmedForMotion)
            {
                return shouldCameraVideoBeDimmed && !isCameraVideoStartedInPlaybackMode && !isCameraVideoStartedInLiveMode;
            }

            // With motion dimming, an unknown state falls back to shouldCameraVideoBeDimmed; a
            // known state shows the border only when the video is not dimmed.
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
