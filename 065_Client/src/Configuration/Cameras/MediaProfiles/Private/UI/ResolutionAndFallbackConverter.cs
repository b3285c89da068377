/*
 * WPF one-way converter that takes a MediaProfileConfigurationsViewModel as the value and a
 * QualityLevel as the converter parameter. It shows that level's profile resolution, or a message
 * when profiles are missing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telvonex.Core.Contracts;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    internal class ResolutionAndFallbackConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var model = value as MediaProfileConfigurationsViewModel;
            // The parameter must be a boxed QualityLevel; any other value makes this cast throw.
            var qualityLevel = (QualityLevel)parameter;

            // When all three profiles are absent, the general missing-profile message takes
            // precedence over the per-level message.
            if (model.HighProfile == null && model.MediumProfile == null && model.LowProfile == null)
            {
                return Resources.MediaProfilesDialog_MissingProfile;
            }

            var profile = GetProfile(qualityLevel, model);
            if (profile != null)
            {
                return profile.Resolution;
            }

            // Reached when only the requested level has no profile.
            return Resources.MediaProfilesDialog_MediaProfileNotAvailable;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }

        private static MediaProfileViewModel GetProfile(QualityLevel qualityLevel, MediaProfileConfigurationsViewModel model)
        {
            switch (qualityLevel)
            {
                case QualityLevel.High: return model.HighProfile;
                case QualityLevel.Medium: return model.MediumProfile;
                case QualityLevel.Low: return model.LowProfile;
                // Only High, Medium and Low are mapped; any other enum value fails here.
                default: throw Asserter.FailException("Unexpected quality level.");
            }
        }
    }
}
