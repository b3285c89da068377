/*
 * Switches a WPF window into and out of full screen by setting its device-pixel bounds directly
 * through SetWindowPos. OpenFullScreen sends WM_SETREDRAW with a false flag, records the window's
 * current position and size, hides ChromeWindow borders, sizes the window to the whole monitor and
 * locks resizing. CloseFullScreen re-enables resizing and borders, then restores the recorded
 * bounds, shifted by the work-area offset when the window is maximized. The saved bounds and
 * monitor are fields shared between the two calls, so CloseFullScreen restores whatever the last
 * OpenFullScreen on this instance recorded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using Client.Common.RenderWindow;
using Client.Common.UI;
using Telvonex.Core.Contracts;
using FormsScreen = System.Windows.Forms.Screen;
using WpfPoint = System.Windows.Point;
using WpfSize = System.Windows.Size;

namespace Client.Tabs.FullScreen.Private;

public class FullScreenService : IFullScreenService
{
    /// <summary>
    /// Keeps the owner's z-order unchanged and shows the window on every move.
    /// </summary>
    private static readonly uint Flags = NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_SHOWWINDOW;
    private readonly Window window;
    /// <summary>
    /// Monitor holding the window, refreshed by OpenFullScreen and GetOffset.
    /// </summary>
    private FormsScreen windowScreen;
    private WpfSize savedSize;
    private WpfPoint savedPosition;

    public FullScreenService(Window window)
    {
        Parameter.RequiresNotNull(window);

        this.window = window;
    }

    public void OpenFullScreen()
    {
        var hwnd = new WindowInteropHelper(window).Handle;
        NativeMethods.SendMessage(hwnd, NativeMethods.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

        windowScreen = FormsScreen.FromHandle(hwnd);
        // The DPI factors convert WPF units to device pixels, so saved bounds match Screen.Bounds:
        // Left 100 at factor 1.5 is stored as 150.
        var dpi = window.GetDpi();

        var position = new WpfPoint(windowScreen.Bounds.X, windowScreen.Bounds.Y);
        var size = new WpfSize(windowScreen.Bounds.Width, windowScreen.Bounds.Height);

        // A maximized window is recorded as the monitor origin plus the working-area size, and
        // closing adds the work-area offset from GetOffset so it lands on the work area.
        if (window.WindowState == WindowState.Maximized)
        {
            savedPosition = position;
            savedSize = new WpfSize(windowScreen.WorkingArea.Width, windowScreen.WorkingArea.Height);
        }
        else
        {
            savedPosition = new WpfPoint(window.Left * dpi.Width, window.Top * dpi.Height);
            savedSize = new WpfSize(window.ActualWidth * dpi.Width, window.ActualHeight * dpi.Height);
        }

        if (window is ChromeWindow chromeWindow)
        {
            chromeWindow.ShowBorders = false;
        }

        // Uses the full monitor Bounds, not the working area, so the window covers the whole
        // screen.
        NativeMethods.SetWindowPos(new WindowInteropHelper(window).Handle, NativeMethods.HWND_NOTOPMOST,
            (int)position.X, (int)position.Y, (int)size.Width, (int)size.Height, Flags);

        // Resizing is locked after the move so the full-screen window cannot be dragged to another
        // size.
        window.ResizeMode = ResizeMode.NoResize;
    }

    public void CloseFullScreen()
    {
        window.ResizeMode = ResizeMode.CanResize;

        if (window is ChromeWindow chrome)
        {
            chrome.ShowBorders = true;
        }

        var hwnd = new WindowInteropHelper(window).Handle;
        GetOffset(out var offsetX, out var offsetY);

        if (window.WindowState == WindowState.Maximized)
        {
            // A maximized window gets a zero border before its bounds are restored.
            window.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);
        }

        // A saved size of 0 x 0 counts as nothing saved (no OpenFullScreen before), so the current
        // monitor's origin and working area are used instead.
        if (savedSize.Width == 0 && savedSize.Height == 0)
        {
            windowScreen = FormsScreen.FromHandle(hwnd);
            savedPosition = new WpfPoint(windowScreen.Bounds.X, windowScreen.Bounds.Y);
            savedSize = new WpfSize(windowScreen.WorkingArea.Width, windowScreen.WorkingArea.Height);
        }

        // Example: Bounds at (0,0) with the work area starting at (0,40) gives offset (0,40), so a
        // maximized window saved at (0,0) is placed at (0,40).
        NativeMethods.SetWindowPos(hwnd, NativeMethods.HWND_NOTOPMOST,
            (int)savedPosition.X + offsetX, (int)savedPosition.Y + offsetY, (int)savedSize.Width,
            (int)savedSize.Height, Flags);
    }

    /// <summary>
    /// Also refreshes windowScreen as a side effect; the offset is zero unless the window is
    /// maximized.
    /// </summary>
    private void GetOffset(out int offsetX, out int offsetY)
    {
        var hwnd = new WindowInteropHelper(window).Handle;
        windowScreen = FormsScreen.FromHandle(hwnd);

        if (window.WindowState == WindowState.Maximized)
        {
            offsetX = windowScreen.WorkingArea.X - windowScreen.Bounds.X;
            offsetY = windowScreen.WorkingArea.Y - windowScreen.Bounds.Y;
        }
        else
        {
            offsetX = 0;
            offsetY = 0;
        }
    }
}

/// <summary>
/// user32 P/Invoke declarations used to move the window and send it messages.
/// </summary>
internal static class NativeMethods
{
    internal const uint WM_SETREDRAW = 0x000B;
    internal static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern IntPtr SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
        int x, int y, int cx, int cy, uint wFlags);

    [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    public static uint SWP_NOOWNERZORDER = 0x200;
    public static uint SWP_SHOWWINDOW = 0x40;
}
