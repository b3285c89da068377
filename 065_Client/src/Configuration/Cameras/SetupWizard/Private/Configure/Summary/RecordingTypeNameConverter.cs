/*
 * Converts RecordingType values to localized display names for bindings and maps those names back.
 * Null, unset or wrongly typed input yields Binding.DoNothing in both directions, leaving the
 * binding target or source unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;
using WindowsClientApi.Video.CameraInstallation;
using Client.Properties;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Summary
{
    internal class RecordingTypeNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            if (value == DependencyProperty.UnsetValue)
                return Binding.DoNothing;

            if (!(value is RecordingType))
                return Binding.DoNothing;

            // An enum value outside the four handled cases throws ArgumentOutOfRangeException
            // instead of falling back to a name.
            switch ((RecordingType) value)
            {
                // Automatic has no display name here, so the binding target is cleared.
                case RecordingType.Automatic:
                    return string.Empty;
                case RecordingType.Motion:
                    return Resources.RecordingMethodsViewModel_Motion;
                case RecordingType.Continuous:
                    return Resources.RecordingMethodsViewModel_Continuous;
                case RecordingType.Off:
                    return Resources.RecordingMethodsViewModel_None;
                default:
                    throw new ArgumentOutOfRangeException("value", value,null);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            if (value == DependencyProperty.UnsetValue)
                return Binding.DoNothing;

            if (!(value is string))
                return Binding.DoNothing;

            var recordingMethodName = (string)value;

            // Matching uses ordinal, case-sensitive string equality against the current resource
            // strings, so only exact names convert back.
            if (recordingMethodName == Resources.RecordingMethodsViewModel_Motion)
                return RecordingType.Motion;

            if (recordingMethodName == Resources.RecordingMethodsViewModel_Continuous)
                return RecordingType.Continuous;

            if (recordingMethodName == Resources.RecordingMethodsViewModel_None)
                return RecordingType.Off;

            // Any string matching none of the three names, such as the string.Empty that Convert
            // returns for Automatic, converts back to Automatic.
            return RecordingType.Automatic;
        }
    }
}
