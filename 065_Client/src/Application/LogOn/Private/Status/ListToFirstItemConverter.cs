/*
 * A one-way WPF converter that turns a bound list into a new status item view model. The new item
 * copies only the address and port, server status and UTC time-mismatch flag of the first element,
 * and it is null when the value is not an object list or the list is empty.
 */
using System.Windows.Data;
using Client.Application.LogOn.Private.Status.ListPresentation;

namespace Client.Application.LogOn.Private.Status;

public class ListToFirstItemConverter : IValueConverter
{
    public object? Convert(
        object? value,
        Type targetType,
        object? parameter,
        System.Globalization.CultureInfo culture)
    {
        var list = value as System.Collections.Generic.IList<object>;
        // A first element that is not an IStatusItemViewModel makes this cast throw
        // InvalidCastException.
        var firstItem = (IStatusItemViewModel?)list?.FirstOrDefault();
        if (firstItem == null)
        {
            return null;
        }

        return new StatusItemViewModel(
            new StatusItemViewModelParameters(
                null, null, null, null, firstItem.AddressAndPort, firstItem.ServerStatus, firstItem.IsServerUtcTimeMismatch));
    }

    public object ConvertBack(
        object? value,
        Type targetType,
        object? parameter,
        System.Globalization.CultureInfo culture)
    {
        // Only list-to-item conversion is supported; binding back throws.
        throw new System.NotImplementedException();
    }
}
