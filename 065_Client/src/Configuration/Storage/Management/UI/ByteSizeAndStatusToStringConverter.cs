/*
 * Multi-binding converter that shows a disk's byte size as text only when its status is Ok or
 * Full. Any other status, or an unset input, shows a not-applicable text.
 */
using CA.Core.Text;
using Client.Properties;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using WindowsClientApi.Services.StorageManagement;

namespace Client.Configuration.Storage.Management.UI
{
    /// <summary>
    /// Handles conversions of <see cref="ulong"/> and <see cref="DiskStatus"/> into a <see cref="string"/>
    /// </summary>
    internal class ByteSizeAndStatusToStringConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array, or a null first or second value, returns DoNothing, so the target
            // keeps its current text.
            if (values == null || values.First() == null || values.Skip(1).First() == null)
            {
                return Binding.DoNothing;
            }

            // UnsetValue means a binding source could not be resolved; this shows the
            // not-applicable text instead of failing on the casts below.
            if (values.First() == DependencyProperty.UnsetValue || values.Skip(1).First() == DependencyProperty.UnsetValue)
            {
                return Resources.RecordingStorageSettings_NotApplicable;
            }

            ulong byteSize = (ulong)values[0];
            DiskStatus diskStatus = (DiskStatus)values.Skip(1).First();

            switch (diskStatus)
            {
                // Only these two statuses report a usable size; the size text comes from
                // DataSizeToString.
                case DiskStatus.Ok:
                case DiskStatus.Full:
                    return DataSizeToString.GetByteSizeText(byteSize);
                default:
                    return Resources.RecordingStorageSettings_NotApplicable;
            }
        }

        public object[] ConvertBack(
            object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The binding is one-way only; text cannot be turned back into a size and status.
            throw new NotSupportedException();
        }
    }
}
