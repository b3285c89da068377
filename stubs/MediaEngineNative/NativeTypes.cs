// Stands in for the native C++ classes of the media engine that the bridge holds pointers to. Each is an
// opaque handle here: its first field keys the stand-in's state in Module1.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct DirectShowGraphManager
{
    public int Id;
}

[StructLayout(LayoutKind.Sequential)]
public struct DewarpPtzControlProxy
{
    public int Id;
}

[StructLayout(LayoutKind.Sequential)]
public struct RedactionControlProxy
{
    public int Id;
}

[StructLayout(LayoutKind.Sequential)]
public struct VideoRendererStats
{
    public int Id;
}

[StructLayout(LayoutKind.Sequential)]
public struct RenderWindowHandler
{
    public int Id;
}

[StructLayout(LayoutKind.Sequential)]
public struct RenderSurfaceHandler
{
    public int Id;
}

[StructLayout(LayoutKind.Sequential)]
public struct D3DInformationProvider
{
    public int Id;
}

[StructLayout(LayoutKind.Sequential)]
public struct HWND__
{
    public int unused;
}

/// <summary>
/// A graph event as the native graph manager reports it (DirectShow event code and parameters).
/// </summary>
public delegate void NativeGraphEventCallback(int eventCode, int param1, int param2);

/// <summary>
/// Which video transform the native graph inserts.
/// </summary>
public enum VideoTransformUsage
{
    Undefined = 0,
    Dewarp = 1,
    Stitcher = 2,
    Redaction = 3,
}

/// <summary>
/// How the native renderer splits a stitched view.
/// </summary>
public enum SplitMode
{
    Undefined = 0,
    Horizontal = 1,
    Vertical = 2,
}
