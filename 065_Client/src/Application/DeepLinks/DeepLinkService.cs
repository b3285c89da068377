/*
 * Delivers deep link strings to the deep link cache from two sources: the process command line,
 * read once by AddCommandLineDeepLinkToQueue, and WM_COPYDATA messages sent to application
 * windows, read by HandleMessage. Start subscribes to the monitor service so each monitor window
 * gets the message hook when it opens and loses it when it closes, and Stop removes both
 * subscriptions. ChangeMessageFilter lets WM_COPYDATA through a window's Windows message filter. A
 * received deep link also brings the application to the foreground on the UI thread.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;

using CA.Core.FeatureToggling;

using Client.Application.DeepLinks.Private;
using Client.Application.SingleInstance;
using Client.Tabs.Monitor;

namespace Client.Application.DeepLinks;

/// <summary>
/// Implements <see cref="IDeepLinkService"/>.
/// </summary>
public class DeepLinkService : IDeepLinkService
{
    private readonly IDeepLinkCacheService deepLinkCacheService;
    private readonly IDispatcherService dispatcherService;
    private readonly IMonitorService monitorService;

    internal DeepLinkService(
        IDeepLinkCacheService deepLinkCacheService,
        IDispatcherService dispatcherService,
        IMonitorService monitorService)
    {
        this.deepLinkCacheService = deepLinkCacheService;
        this.dispatcherService = dispatcherService;
        this.monitorService = monitorService;
    }

    /// <inheritdoc />
    public void Start()
    {
        // Monitor windows opened before this subscription get no hook from here, so
        // AddDeepLinkMessageHook has to be called for them directly.
        monitorService.MonitorOpened += OnMonitorOpened;
        monitorService.MonitorClosed += OnMonitorClosed;
    }

    /// <inheritdoc />
    public void Stop()
    {
        // Detaching stops hooks being added to new monitors, but hooks already added to open
        // windows stay in place.
        monitorService.MonitorOpened -= OnMonitorOpened;
        monitorService.MonitorClosed -= OnMonitorClosed;
    }

    /// <inheritdoc />
    public void ChangeMessageFilter(Window window)
    {
        var changeFilterStruct = new NativeMethods.ChangeFilter();
        // The Win32 call reads this size field to identify the struct, so it is set before the
        // call.
        changeFilterStruct.size = (uint)Marshal.SizeOf(changeFilterStruct);
        changeFilterStruct.status = NativeMethods.FilterStatus.None;

        // Allows WM_COPYDATA through this window's message filter, so a process at a lower
        // integrity level can still send it a deep link; the handle is zero if the window has no
        // native window yet.
        var result = NativeMethods.ChangeWindowMessageFilterEx((new WindowInteropHelper(window)).Handle, NativeMethods.WM_COPYDATA, NativeMethods.FilterAction.Allow, ref changeFilterStruct);

        if (!result)
        {
            var exception = new Win32Exception(Marshal.GetLastWin32Error());
            Log.Warn($"Failed to change window message filter settings to allow deep link messages. Exception: {exception}");
        }
        else if (changeFilterStruct.status != NativeMethods.FilterStatus.None)
        {
            // The call succeeded, and a status other than None only carries extra detail from
            // Windows, so it is logged for diagnosis.
            Log.Debug($"Updated window message filter settings to allow deep link messages. Status message: {changeFilterStruct.status}");
        }
    }

    /// <inheritdoc />
    public void AddDeepLinkMessageHook(Window window)
    {
        try
        {
            var source = HwndSource.FromHwnd((new WindowInteropHelper(window)).Handle);
            // FromHwnd returns null when the handle does not belong to a WPF HwndSource, and then
            // no hook is added.
            if (source == null)
            {
                Log.Warn("Failed to retrieve window source from window handle, unable to add deep link hook to the window message queue");
                return;
            }

            // From here on, HandleMessage sees every message on this window's queue, including
            // messages sent by other processes.
            source.AddHook(HandleMessage);
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Warn($"Failed to add deep link hook to the window message queue. Exception: {exception}");
        }
    }

    /// <inheritdoc />
    public void RemoveDeepLinkMessageHook(Window window)
    {
        try
        {
            var source = HwndSource.FromHwnd((new WindowInteropHelper(window)).Handle);
            if (source == null)
            {
                Log.Warn("Failed to retrieve window source from window handle, unable to remove deep link hook from the window message queue");
                return;
            }

            // Removal matches delegates by target and method, so a new delegate for HandleMessage
            // removes the one added earlier.
            source.RemoveHook(HandleMessage);
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Warn($"Failed to remove deep link hook from the window message queue. Exception: {exception}");
        }
    }

    /// <inheritdoc />
    public void AddCommandLineDeepLinkToQueue()
    {
        // Only the first argument that passes the deep link check is queued; GetCommandLineArgs
        // puts the executable path first, and that element is tested too.
        var commandLineDeepLink = Environment.GetCommandLineArgs().FirstOrDefault(DeepLinkConfiguration.IsDeepLink);

        if (commandLineDeepLink != null)
        {
            deepLinkCacheService.AddDeepLink(commandLineDeepLink);
        }
    }

    /// <summary>
    /// This is the hook callback for HwndSource and must keep the HwndSourceHook signature; setting
    /// handled stops WPF and later hooks from processing the message.
    /// </summary>
    internal nint HandleMessage(nint windowHandle, int messageType, nint wParam, nint lParam, ref bool handled)
    {
        if (messageType == NativeMethods.WM_COPYDATA)
        {
            var message = NativeMethods.TryGetMessage(lParam);
            // Messages that are not deep links are left unhandled, so other hooks and the window
            // still receive them.
            if (DeepLinkConfiguration.IsDeepLink(message))
            {
                BringToFocus();
                deepLinkCacheService.AddDeepLink(message);
                handled = true;
            }
        }

        // Zero is returned for every message, whether handled or not.
        return IntPtr.Zero;
    }

    private void BringToFocus()
    {
        // When the SingleInstance development feature is on, the window is not brought to the
        // foreground here.
        if (DevelopmentFeatures.SingleInstance)
        {
            return;
        }

        // The focus change is posted to the UI thread through the dispatcher service instead of
        // running inside the message hook.
        dispatcherService.DispatchOnUIThread(WindowFocusHelper.BringToFocus);
    }

    private void OnMonitorOpened(object? sender, MonitorEventArgs e)
    {
        // The event's window is the one that gets the hook, and OnMonitorClosed removes it from
        // the same window.
        AddDeepLinkMessageHook(e.Window);
    }

    private void OnMonitorClosed(object? sender, MonitorEventArgs e)
    {
        RemoveDeepLinkMessageHook(e.Window);
    }
}
