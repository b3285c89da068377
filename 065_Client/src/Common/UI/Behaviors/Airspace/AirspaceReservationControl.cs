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

