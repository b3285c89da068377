/*
 * Names the three region kinds: empty, full, or a single rectangle.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Media3D;

namespace Client.Common.UI.Behaviors.Airspace;

internal enum AirspaceRegionKind
{
    Empty,
    Full,
    Rect,
}

