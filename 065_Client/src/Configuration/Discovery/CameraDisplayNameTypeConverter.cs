/*
 * Lets TypeDescriptor-based code, which finds this converter through the attribute on
 * CameraDisplayName, turn a string into a CameraDisplayName and back. It declares no other source
 * or target type.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Client.Configuration.Discovery;

public class CameraDisplayNameTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        return new CameraDisplayName((string)value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return destinationType == typeof(string);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // A null value converts to null. Otherwise the raw Name is returned, whatever
        // destinationType was asked for.
        return value == null ? null : ((CameraDisplayName)value).Name;
    }
}
