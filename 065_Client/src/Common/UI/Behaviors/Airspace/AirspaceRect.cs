using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Client.Common.UI.Behaviors.Airspace;

/// <summary>
/// Telvonex-aligned rectangle in device pixels with integer coordinates, not bound to any platform interop API.
/// </summary>
/// <remarks>
/// <para>
/// Already rounded at the computation boundary so that consecutive clip calculations run against a quantized
/// value type instead of fractional screen coordinates.
/// </para>
/// <para>
/// Semantic valid only within the coordinate space of the HWND region (0, 0 meaning upper left corner of the browser window).
/// </para>
/// </remarks>
internal readonly struct AirspaceRect(int left, int top, int right, int bottom) : System.IEquatable<AirspaceRect>
{
    /// <summary>
    /// Left and Top are inclusive and Right and Bottom exclusive, matching the arguments of
    /// CreateRectRgn.
    /// </summary>
    public int Left { get; } = left;
    public int Top { get; } = top;
    public int Right { get; } = right;
    public int Bottom { get; } = bottom;

    /// <summary>
    /// <c>true</c>, if width or height is not positive, meaning no pixels are part of the rect.
    /// </summary>
    public bool IsEmpty => Right <= Left || Bottom <= Top;
    
    /// <summary>
    /// Value equality lets the region applier detect an unchanged region and skip the native call.
    /// </summary>
    public static bool operator ==(AirspaceRect left, AirspaceRect right) => left.Equals(right);

    public static bool operator !=(AirspaceRect left, AirspaceRect right) => !left.Equals(right);

    /// <summary>
    /// Returns the overlapping area of both rects.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If there is no overlap, the resulting rect is empty.
    /// </para>
    /// </remarks>
    public AirspaceRect Intersect(AirspaceRect other) => new(
        System.Math.Max(Left, other.Left),
        System.Math.Max(Top, other.Top),
        System.Math.Min(Right, other.Right),
        System.Math.Min(Bottom, other.Bottom));

    public bool Equals(AirspaceRect other) =>
        Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;

    [ExcludeFromCodeCoverage] // Implementation of value equality
    public override bool Equals(object? obj) => obj is AirspaceRect other && Equals(other);

    [ExcludeFromCodeCoverage] // Implementation of value equality
    public override int GetHashCode() => System.HashCode.Combine(Left, Top, Right, Bottom);

    [ExcludeFromCodeCoverage] // No fixed formatting specification for that purpose
    public override string ToString() => $"({Left},{Top})-({Right},{Bottom})";
}
