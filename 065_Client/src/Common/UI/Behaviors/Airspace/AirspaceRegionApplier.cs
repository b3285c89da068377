using System.Collections.Generic;
using Client.Common.Native;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Behaviors.Airspace;

/// <summary>
/// Applies an <see cref="AirspaceRegion"/> to the HWND region of a native window, without redundant <c>SetWindowRgn</c> calls per event.
/// </summary>
/// <remarks>
/// <para>
/// Every applied region triggers a repaint of the window, so an unchanged region for the same handle is not applied again.
/// </para>
/// <para>
/// <see cref="INativeInterop.SetWindowRgn"/> transfers ownership of a successfully applied rectangular region to the OS.
/// It must not be deleted afterward.
/// </para>
/// </remarks>
internal sealed class AirspaceRegionApplier(INativeInterop nativeInterop)
{
    // ERROR: the return value of CombineRgn on failure.
    private const int RegionError = 0;

    private readonly INativeInterop nativeInterop = nativeInterop ?? throw new System.ArgumentNullException(nameof(nativeInterop));
    /// <summary>
    /// Together with the next field this describes the state the OS currently has, which is only
    /// updated after a successful SetWindowRgn.
    /// </summary>
    private nint lastAppliedHandle;
    private AirspaceRegion? lastAppliedRegion;
    /// <summary>
    /// Cleared after a success or a reset, so each new run of failures logs one warning and not one
    /// warning per layout event.
    /// </summary>
    private bool hasLoggedFailure;

    /// <summary>
    /// Removes a previously applied region along with its last state, for example, when the browser is unloaded.
    /// </summary>
    public void Release()
    {
        // Without a successfully applied region there is nothing to remove, so no native call is
        // made.
        if (lastAppliedHandle != System.IntPtr.Zero && lastAppliedRegion.HasValue &&
            nativeInterop.SetWindowRgn(lastAppliedHandle, System.IntPtr.Zero, true) == 0)
        {
            LogFailureOnce("Failed to remove the airspace region while releasing the browser window.");
        }
        
        Forget();
    }
    
    /// <summary>
    /// Resets the applied region without issuing any native call, for example, when the render HWND no longer exists.
    /// </summary>
    public void Forget()
    {
        lastAppliedHandle = System.IntPtr.Zero;
        lastAppliedRegion = null;
        hasLoggedFailure = false;
    }

    /// <summary>
    /// Applies the desired region to the handle, unless the last accepted one is still in place.
    /// </summary>
    public void Apply(nint handle, AirspaceRegion desired)
    {
        // A new handle forces the call again even for an equal region, since the region belongs to
        // a single window.
        if (lastAppliedHandle == handle && lastAppliedRegion == desired)
        {
            return;
        }

        switch (desired.Kind)
        {
            case AirspaceRegionKind.Full:
                ApplyFull(handle, desired);
                break;
                
            case AirspaceRegionKind.Empty:
            // Empty reaches ApplyRect with default bounds (0,0)-(0,0), which creates an empty
            // region and hides the window completely.
            case AirspaceRegionKind.Rect:
                ApplyRect(handle, desired);
                break;
                
            default:
                throw new System.ArgumentOutOfRangeException(nameof(desired), desired.Kind, "Unsupported region kind.");
        }
    }

    private void ApplyFull(nint handle, AirspaceRegion desired)
    {
        // A null region removes clipping, so the whole window becomes visible again.
        if (nativeInterop.SetWindowRgn(handle, System.IntPtr.Zero, true) == 0)
        {
            LogFailureOnce("Failed to remove the airspace region from the browser window.");
            
            // The state is not marked, so the next update tries again.
            return;
        }

        MarkApplied(handle, desired);
    }
    
    private void ApplyRect(nint handle, AirspaceRegion desired)
    {
        AirspaceRect bounds = desired.Bounds;
        nint region = nativeInterop.CreateRectRgn(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
        
        if (region == System.IntPtr.Zero)
        {
            LogFailureOnce("Failed to create the airspace region for the browser window.");
            
            return;
        }
        
        if (!TrySubtractReservations(region, desired.Reservations))
        {
            LogFailureOnce("Failed to cut the reserved areas out of the airspace region.");
            // The region still belongs to this code at this point and has to be freed here,
            // otherwise it leaks.
            nativeInterop.DeleteObject(region);
            
            return;
        }

        if (nativeInterop.SetWindowRgn(handle, region, true) == 0)
        {
            LogFailureOnce("Failed to apply the airspace region to the browser window.");
            
            // On failure SetWindowRgn keeps ownership of the region.
            nativeInterop.DeleteObject(region);
            
            return;
        }
        
        // The handle now belongs to the OS and is released automatically when the window is destroyed.
        MarkApplied(handle, desired);
    }
    
    /// <summary>
    /// Subtracts every reserved rect from the region via <c>RGN_DIFF</c>, which works even with overlapping inputs.
    /// </summary>
    private bool TrySubtractReservations(nint region, IReadOnlyList<AirspaceRect> reservations)
    {
        for (int i = 0; i < reservations.Count; i++)
        {
            AirspaceRect reservation = reservations[i];
            nint reservationRegion = nativeInterop.CreateRectRgn(reservation.Left, reservation.Top, reservation.Right, reservation.Bottom);

            int result = nativeInterop.CombineRgn(region, region, reservationRegion, RegionCombineMode.Diff);
            // The temporary region is freed before the result is checked, so it is released on
            // both success and failure.
            nativeInterop.DeleteObject(reservationRegion);

            if (result == RegionError)
            {
                return false;
            }
        }

        return true;
    }
    
    private void MarkApplied(nint handle, AirspaceRegion desired)
    {
        lastAppliedHandle = handle;
        lastAppliedRegion = desired;
        hasLoggedFailure = false;
    }

    private void LogFailureOnce(string message)
    {
        if (hasLoggedFailure)
        {
            return;
        }
        
        hasLoggedFailure = true;
        Log.Warn(message);
    }
}
