/*
 * Runs a hotkey requested by a deep link on the UI thread at ContextIdle priority. It brings the
 * main window forward and calls every plugin handler registered for the hotkey name with a null
 * parameter. It then raises the hotkey service's triggered event and reports to telemetry, with
 * the source "Deeplink", whether anything handled the hotkey.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey.Settings;
using Client.Common.Telemetering;
using System.Windows.Threading;
using Telvonex.UI.Telemetry;

namespace Client.Application.Hotkey.Private;

internal class DeepLinkHotkeyService : IDeepLinkHotkeyService
{
    private readonly IEnumerable<IHotkeyPlugin> hotkeyPlugins;
    private readonly IHotkeyService hotkeyService;
    private readonly IDispatcherService dispatcherService;

    public DeepLinkHotkeyService(
        IEnumerable<IHotkeyPlugin> hotkeyPlugins,
        IHotkeyService hotkeyService,
        IDispatcherService dispatcherService)
    {
        this.hotkeyPlugins = hotkeyPlugins;
        this.hotkeyService = hotkeyService;
        this.dispatcherService = dispatcherService;
    }

    public void Trigger(HotkeyName hotkeyName)
    {
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            bool triggered = false;
            // Read before the window is activated, so telemetry records the tab that was current
            // before activation.
            string currentTabTelemetryName = CustomUIComponentHandler.GetCurrentTabTelemetryName();

            System.Windows.Application.Current?.MainWindow?.Activate();

            Log.Context(() =>
            {
                foreach (IHotkeyPlugin plugin in hotkeyPlugins.Where(p => p.Hotkeys.ContainsKey(hotkeyName)))
                {
                    // The call sits left of || so every matching handler still runs after an
                    // earlier one has returned true.
                    triggered = plugin.Hotkeys[hotkeyName].Invoke(null) || triggered;
                }

                triggered = hotkeyService.SendHotkeyTriggered(hotkeyName) || triggered;
            });

            UserInteractionTelemetry.SendHotkeyTelemetry(hotkeyName.ToString(), triggered, currentTabTelemetryName, "Deeplink");
        }, DispatcherPriority.ContextIdle);
    }
}
