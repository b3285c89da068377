using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Behaviors.Airspace;

/// <summary>
/// Attached properties that mark elements overlaying an HWND visual, such as a browser window, so that their area is cut out of the window region.
/// </summary>
public static class Airspace
{
    /// <summary>
    /// Reservations that apply to an element and its sub tree.
    /// </summary>
    private static readonly DependencyProperty ReservationsProperty =
        DependencyProperty.RegisterAttached("ShadowReservations",
            typeof(AirspaceReservationCollection),
            typeof(Airspace),
            new PropertyMetadata(default(AirspaceReservationCollection)));

    /// <summary>
    /// Returns the attached reservation collection, created ad hoc at the first access.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The collection is stored as a local value, since a default value of the property would be shared between all elements.
    /// </para>
    /// </remarks>
    public static AirspaceReservationCollection GetReservations(DependencyObject element)
    {
        // Getting the value also creates it, which is what makes XAML usage of the collection
        // property work without an explicit instance.
        if (element.GetValue(ReservationsProperty) is not AirspaceReservationCollection collection)
        {
            collection = [];
            element.SetValue(ReservationsProperty, collection);
        }

        return collection;
    }

    /// <summary>
    /// Returns the attached reservation collection without creating one if it is not set.
    /// </summary>
    internal static AirspaceReservationCollection? FindReservations(DependencyObject element) =>
        element.GetValue(ReservationsProperty) as AirspaceReservationCollection;
}
