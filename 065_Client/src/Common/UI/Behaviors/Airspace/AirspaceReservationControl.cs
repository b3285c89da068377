using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Media3D;
using DirectX9;

namespace Client.Common.UI.Behaviors.Airspace;

internal enum AirspaceRegionKind
{
    Empty,
    Full,
    Rect,
}

/// <summary>
/// Public shape choice for a reservation. AirspaceRegionKind stays internal to this assembly.
/// </summary>
public enum AirspaceReservationShape
{
    Bounds,
    Frame,
}
