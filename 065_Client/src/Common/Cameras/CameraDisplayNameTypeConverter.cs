/*
 * Lets TypeDescriptor-based code, such as XAML, turn strings into CameraDisplayName values and
 * back, converting only to and from string.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Client.Common.Cameras
{
    public class CameraDisplayNameTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The value is cast directly, which relies on CanConvertFrom having allowed only
            // strings.
            var addressString = (string)value;

            return new CameraDisplayName(addressString);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                // A null value converts to null instead of reaching the cast.
                return null;
            }

            var cameraDisplayName = (CameraDisplayName)value;

            return cameraDisplayName.Name;
        }
    }
}
