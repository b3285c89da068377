/*
 * Keeps the high, medium and low media profile view models together with a one-line display text
 * for each, using the base Notifier's Get and Set for storage. Each profile setter rebuilds its
 * matching formatted text and then stores the profile, so the text tracks every profile
 * assignment, including the three made in the constructor.
 */
using System.Globalization;

using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    public class MediaProfileContainer : Notifier
    {
        public MediaProfileContainer(MediaProfileViewModel high, MediaProfileViewModel medium, MediaProfileViewModel low)
        {
            High = high;
            Medium = medium;
            Low = low;
        }
        public MediaProfileViewModel High
        {
            get { return Get<MediaProfileViewModel>(); }
            set
            {
                // The text is built from the incoming value before Set stores it.
                HighFormatted = FormatMediaProfile(value);

                Set(value);
            }
        }

        public MediaProfileViewModel Medium
        {
            get { return Get<MediaProfileViewModel>(); }
            set
            {
                MediumFormatted = FormatMediaProfile(value);

                Set(value);
            }
        }

        public MediaProfileViewModel Low
        {
            get { return Get<MediaProfileViewModel>(); }
            set
            {
                LowFormatted = FormatMediaProfile(value);

                Set(value);
            }
        }

        public string HighFormatted
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string MediumFormatted
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string LowFormatted
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// A null profile gives an empty string, and a missing resolution shows N\A. For example,
        /// resolution "1920x1080", a null frame rate and encoding "H.264" give "1920x1080  H.264",
        /// with two spaces because the empty frame rate keeps its slot.
        /// </summary>
        private static string FormatMediaProfile(MediaProfileViewModel profile)
        {
            if (profile == null)
                return string.Empty;

            var resolution = profile.Resolution ?? @"N\A";
            var frameRate = profile.FrameRate ?? string.Empty;
            var encoding = profile.Encoding ?? string.Empty;

            return string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", resolution, frameRate, encoding);
        }
    }
}
