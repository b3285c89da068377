/*
 * Lets designers and data binding turn a string into a CameraDisplayName and back, so a
 * CameraDisplayName can be edited or bound as plain text.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Client.Discovery
{
    public class CameraDisplayNameTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return sourceType == typeof(string); }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var name = (string)value;
            return new CameraDisplayName(name);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) { return destinationType == typeof(string); }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value converts to null rather than failing the cast; any other value must be
            // a CameraDisplayName.
            if (value == null) return null;
            var cameraDisplayName = (CameraDisplayName)value;
            return cameraDisplayName.Name;
        }
    }
}
