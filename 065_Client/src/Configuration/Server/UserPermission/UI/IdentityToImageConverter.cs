/*
 * Converts an IdentityType value into a theme image for WPF bindings: User maps to the user image
 * and every other value maps to the group image. Both images are read from ThemeImageConstants on
 * the first Convert call and stored in static fields shared by all converter instances. Only
 * one-way conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Client.Configuration.Server.UserPermission.Data;
using Client.Themes;

namespace Client.Configuration.Server.UserPermission.UI
{
    internal class IdentityToImageConverter : IValueConverter
    {
        /// <summary>
        /// These fields are filled lazily in Convert, not at type initialization.
        /// </summary>
        private static ImageSource userImage;
        private static ImageSource groupImage;

        #region IValueConverter Members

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

            // The cast expects a boxed IdentityType, and a null value throws here.
            var type = (IdentityType)value;

            switch (type)
            {
                case IdentityType.User:
                    return userImage;
                // Any IdentityType other than User falls back to the group image.
                default:
                    return groupImage;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always throws, so this converter only works in one-way bindings.
            throw new NotImplementedException("IdentityToImageConverter");
        }

        #endregion
    }
}
