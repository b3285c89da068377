using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Client.Common.UI.Behaviors.Airspace;

/// <summary>
/// Calculates the native HWND region of a browser window from its layout slot and its clip rect inside the visible viewport.
/// </summary>
internal static class AirspaceRegionCalculator
{
    /// <summary>
    /// Calculates the region from logical coordinates and the composition-target DPI.
    /// </summary>
    /// <param name="slotRect">Entire layout slot of the browser, in device independent coordinates.</param>
    /// <param name="clipRect">Visible area of the browser, also in device independent coordinates.</param>
    /// <param name="dpiX">Horizontal scaling factor of the target monitor.</param>
    /// <param name="dpiY">Vertical scaling factor of the target monitor.</param>
    public static AirspaceRegion Compute(
        Rect slotRect, 
        Rect clipRect, 
        double dpiX, 
        double dpiY,
        IReadOnlyList<Rect>? reservedRects = null)
    {
        // Intersection of slot and viewport in logical units; for example, slot 0..500 and
        // viewport 100..400 give 100..400.
        double left = Math.Max(slotRect.Left, clipRect.Left);
        double right = Math.Min(slotRect.Right, clipRect.Right);
        double top = Math.Max(slotRect.Top, clipRect.Top);
        double bottom = Math.Min(slotRect.Bottom, clipRect.Bottom);

        // No overlap, the HWND is entirely out of view.
        if (right - left <= 0 || bottom - top <= 0)
        {
            return AirspaceRegion.Empty;
        }

        // Converted to browser-local device pixels: with left 100, slot left 0 and dpiX 1.5, left
        // becomes 150. The values are clamped to the slot.
        var bounds = new AirspaceRect(
            left: (int)Math.Round(Math.Max(0, left - slotRect.Left) * dpiX),
            top: (int)Math.Round(Math.Max(0, top - slotRect.Top) * dpiY),
            right: (int)Math.Round(Math.Min(slotRect.Width, right - slotRect.Left) * dpiX),
            bottom: (int)Math.Round(Math.Min(slotRect.Height, bottom - slotRect.Top) * dpiY));

        var reservations = ComputeReservations(slotRect, bounds, dpiX, dpiY, reservedRects);

        // The full slot is visible and nothing is reserved, no region needed at all.
        int slotWidth = (int)Math.Round(slotRect.Width * dpiX);
        int slotHeight = (int)Math.Round(slotRect.Height * dpiY);
        // Compared against the slot size rounded the same way, so rounding alone never forces a
        // Rect region.
        bool boundsSpanSlot = bounds.Left <= 0 && bounds.Top <= 0 && bounds.Right >= slotWidth && bounds.Bottom >= slotHeight;

        // Full removes the region altogether, and a whole visible slot needs no clipping.
        if (reservations.Length == 0 && boundsSpanSlot)
        {
            return AirspaceRegion.Full;
        }

        return new AirspaceRegion(AirspaceRegionKind.Rect, bounds, reservations);
    }

    /// <summary>
    /// Converts all reserved rects to browser-local rects and cuts them to the browser extent. Empty results are omitted.
    /// </summary>
    private static AirspaceRect[] ComputeReservations(
        Rect slotRect, 
        AirspaceRect bounds, 
        double dpiX, 
        double dpiY,
        IReadOnlyList<Rect>? reservedRects)
    {
        if (reservedRects == null || reservedRects.Count == 0)
        {
            return Array.Empty<AirspaceRect>();
        }

        List<AirspaceRect>? reservations = null;

        for (int i = 0; i < reservedRects.Count; i++)
        {
            Rect reservedRect = reservedRects[i];

            if (reservedRect.IsEmpty)
            {
                continue;
            }

            // Outward rounding so that the cutout fully covers the reserved element.
            AirspaceRect local = new AirspaceRect(
                (int)Math.Floor((reservedRect.Left - slotRect.Left) * dpiX),
                (int)Math.Floor((reservedRect.Top - slotRect.Top) * dpiY),
                (int)Math.Ceiling((reservedRect.Right - slotRect.Left) * dpiX),
                (int)Math.Ceiling((reservedRect.Bottom - slotRect.Top) * dpiY));

            // Clipped to the visible bounds, so cutouts never reach beyond the part of the window
            // that is shown.
            AirspaceRect clipped = local.Intersect(bounds);

            if (clipped.IsEmpty)
            {
                continue;
            }

            // The list is only allocated once a reservation actually survives clipping.
            reservations ??= new List<AirspaceRect>(reservedRects.Count);
            reservations.Add(clipped);
        }

        return reservations?.ToArray() ?? Array.Empty<AirspaceRect>();
    }
}
