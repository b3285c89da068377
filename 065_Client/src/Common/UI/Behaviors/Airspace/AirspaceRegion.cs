/*
 * Holds the desired window region as a value: a kind, integer bounds and an ordered list of
 * reservation rects. The calculator produces it and the applier stores the last one it applied.
 * Equal values let the applier skip a repeated SetWindowRgn call for the same handle.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Client.Common.UI.Behaviors.Airspace;

/// <summary>
/// Desired state of the HWND region of a browser window, produced by <see cref="AirspaceRegionCalculator"/> and consumed by <see cref="AirspaceRegionApplier"/>.
/// </summary>
/// <remarks>
/// <para>
/// Decouples the geometric calculation from applying the native region.
/// </para>
/// </remarks>
internal readonly struct AirspaceRegion(AirspaceRegionKind kind, AirspaceRect bounds, AirspaceRect[]? reservations) : System.IEquatable<AirspaceRegion>
{
    /// <summary>
    /// A null reservations argument reads as this shared empty array, so null and a zero-length
    /// array compare and hash the same.
    /// </summary>
    private static readonly AirspaceRect[] NoReservations = System.Array.Empty<AirspaceRect>();
    
    /// <summary>
    /// Empty and Full both carry default bounds and no reservations, so only Kind tells them apart.
    /// </summary>
    public static readonly AirspaceRegion Empty = new(AirspaceRegionKind.Empty, default, null);
    
    public static readonly AirspaceRegion Full = new(AirspaceRegionKind.Full, default, null);

    public AirspaceRegionKind Kind { get; } = kind;
    public AirspaceRect Bounds { get; } = bounds;
    public IReadOnlyList<AirspaceRect> Reservations => reservations ?? NoReservations;

    public static bool operator ==(AirspaceRegion left, AirspaceRegion right) => left.Equals(right);

    public static bool operator !=(AirspaceRegion left, AirspaceRegion right) => !left.Equals(right);

    public bool Equals(AirspaceRegion other)
    {
        if (Kind != other.Kind || Bounds != other.Bounds)
        {
            return false;
        }
        
        var reservations = Reservations;
        var otherReservations = other.Reservations;
        
        if (reservations.Count != otherReservations.Count)
        {
            return false;
        }
        
        // The rects are compared pairwise in order, so the same rects in a different order make
        // unequal regions and the applier applies the region again.
        for (int i = 0; i < reservations.Count; i++)
        {
            if (reservations[i] != otherReservations[i])
            {
                return false;
            }
        }
        
        return true;
    }

    [ExcludeFromCodeCoverage] // Implementation of value equality
    public override bool Equals(object? obj) => obj is AirspaceRegion other && Equals(other);
    
    [ExcludeFromCodeCoverage] // Implementation of value equality
    public override int GetHashCode()
    {
        var hash = new System.HashCode();
        
        hash.Add(Kind);
        hash.Add(Bounds);
        
        // Each reservation is hashed in order, which keeps the hash consistent with Equals.
        foreach (var reservation in Reservations)
        {
            hash.Add(reservation);
        }
        
        return hash.ToHashCode();
    }
}
