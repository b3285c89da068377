/*
 * Converts an identity-type value into the image shown for it. Users get the theme's user image,
 * and every other type gets the user-group image. Both images are read from the theme on first use
 * and cached in static fields that all converter instances share.
 */
namespace Client.Configuration.Server.UserPermission.Private
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;
    using Client.Configuration.Server.UserPermission.Data;
    using Client.Themes;

    /// <summary>
    /// A <see cref="IValueConverter"/> used to convert an identity into an image source.
    /// </summary>
    internal class IdentityToImageConverter : IValueConverter
    {
        /// <summary>
        /// Filled lazily by Convert rather than at type load, then reused for every later
        /// conversion.
        /// </summary>
        private static ImageSource userImage;
        private static ImageSource groupImage;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (userImage == null)
            {
                userImage = ThemeImageConstants.User;
            }

            if (groupImage == null)
            {
                groupImage = ThemeImageConstants.UserGroup;
            }

            // Unboxing throws when the bound value is null, so the binding must always supply an
            // IdentityType.
            var identityType = (IdentityType)value;
            switch (identityType)
            {
                case IdentityType.User:
                    return userImage;
                // Any value other than User, including an undefined enum value, falls back to the
                // group image.
                default:
                    return groupImage;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("IdentityToImageConverter");
        }
    }
}
