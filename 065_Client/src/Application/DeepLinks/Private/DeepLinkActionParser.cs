/*
 * Turns a parsed deep link parameter dictionary into an action by reading its "mode" value and
 * calling the matching provider, and records the outcome in the caller's telemetry. The seven
 * providers are injected factories. Each one receives the whole dictionary, so reading the
 * remaining parameters is left to the action it builds. Two modes have aliases: "recording" and
 * "playback" build the same action, and so do "component" and "plugin". The string switch matches
 * exactly and is case-sensitive, so "Live" goes to the default branch.
 */
using System;
using System.Collections.Generic;

using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;

using CA.Core.Telemetering;

namespace Client.Application.DeepLinks.Private;

/// <summary>
/// Implements <see cref="IDeepLinkActionParser"/>.
/// </summary>
/// <param name="openLiveActionProvider">Action provider for live view.</param>
/// <param name="openRecordingActionProvider">Action provider for recording or playback view.</param>
/// <param name="openExportActionProvider">Action provider for export.</param>
/// <param name="openComponentActionProvider">Action provider for component/plugin.</param>
/// <param name="openConfigurationActionProvider">Action provider for configuration.</param>
/// <param name="openDeviceTabActionProvider">Action provider for device.</param>
/// <param name="runHotkeyActionProvider">Action provider for hotkey.</param>
internal class DeepLinkActionParser(
    Func<IDictionary<string, string>, OpenLiveAction> openLiveActionProvider,
    Func<IDictionary<string, string>, OpenRecordingAction> openRecordingActionProvider,
    Func<IDictionary<string, string>, OpenExportAction> openExportActionProvider,
    Func<IDictionary<string, string>, OpenComponentAction> openComponentActionProvider,
    Func<IDictionary<string, string>, OpenConfigurationAction> openConfigurationActionProvider,
    Func<IDictionary<string, string>, OpenDeviceTabAction> openDeviceTabActionProvider,
    Func<IDictionary<string, string>, RunHotkeyAction> runHotkeyActionProvider) : IDeepLinkActionParser
{
    /// <summary>
    /// A provider is called each time a link with its mode is parsed, and nothing is kept between
    /// calls.
    /// </summary>
    private readonly Func<IDictionary<string, string>, OpenLiveAction> openLiveActionProvider = openLiveActionProvider;
    private readonly Func<IDictionary<string, string>, OpenRecordingAction> openRecordingActionProvider = openRecordingActionProvider;
    private readonly Func<IDictionary<string, string>, OpenExportAction> openExportActionProvider = openExportActionProvider;
    private readonly Func<IDictionary<string, string>, OpenComponentAction> openComponentActionProvider = openComponentActionProvider;
    private readonly Func<IDictionary<string, string>, OpenConfigurationAction> openConfigurationActionProvider = openConfigurationActionProvider;
    private readonly Func<IDictionary<string, string>, OpenDeviceTabAction> openDeviceTabActionProvider = openDeviceTabActionProvider;
    private readonly Func<IDictionary<string, string>, RunHotkeyAction> runHotkeyActionProvider = runHotkeyActionProvider;

    /// <inheritdoc />
    public bool TryGetDeepLinkAction(IDictionary<string, string>? parameters, ref DeepLinkTelemetry telemetry, out IDeepLinkAction? action)
    {
        // The out value stays null on every false return, so callers can rely on the returned flag
        // alone.
        action = null;

        // A null dictionary or a missing mode key returns false before telemetry is touched, so
        // Mode keeps its "n/a" default and no failed parameter is added.
        if (parameters == null || !parameters.TryGetValue("mode", out var mode))
        {
            return false;
        }

        // The mode is recorded even when it turns out to be unknown, so telemetry shows the
        // rejected value.
        telemetry.Mode = mode;

        switch (mode)
        {
            case "live":
                action = openLiveActionProvider(parameters);
                break;

            // Both names map to the same provider, so mode=playback and mode=recording produce the
            // same action type.
            case "recording":
            case "playback":
                action = openRecordingActionProvider(parameters);
                break;

            case "export":
                action = openExportActionProvider(parameters);
                break;

            // As with recording, the two names select one provider and produce the same action
            // type.
            case "component":
            case "plugin":
                action = openComponentActionProvider(parameters);
                break;

            case "configuration":
                action = openConfigurationActionProvider(parameters);
                break;

            case "device":
                action = openDeviceTabActionProvider(parameters);
                break;

            case "hotkey":
                action = runHotkeyActionProvider(parameters);
                break;

            // An unknown mode, including a known one in different letter case, is counted as a
            // failed "mode" parameter, and no provider runs.
            default:
                Log.Warn($"Failed to trigger deep link, invalid mode (value: {mode})");
                telemetry.ParametersFailed.Add("mode");
                return false;
        }

        // This line is reached only after a provider has returned an action, so a succeeded "mode"
        // entry always comes with a built action.
        telemetry.ParametersSucceeded.Add("mode");

        return true;
    }
}
