/*
 * Freezable collection of reservations, attached per element through Airspace and read when
 * reserved rects are collected.
 */
using System.Windows;

namespace Client.Common.UI.Behaviors.Airspace;

public class AirspaceReservationCollection : FreezableCollection<AirspaceReservation>
{
    protected override Freezable CreateInstanceCore() => new AirspaceReservationCollection();
}
