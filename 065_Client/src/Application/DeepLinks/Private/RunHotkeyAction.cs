using System.Collections.Generic;
using Telvonex.Core.Logging;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Application.DeepLinks.Private
{
    /// <summary>
    /// Action to trigger hotkey via deeplink.
    /// </summary>
    public class RunHotkeyAction : IDeepLinkAction
    {
        private readonly IDictionary<string, string> parameters;
        private readonly IDeepLinkHotkeyService deepLinkHotkeyService;

        /// <summary>
        /// Initializes a new instance of the <see cref="RunHotkeyAction" /> class.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="deepLinkHotkeyService">The deep link hotkey service.</param>
        public RunHotkeyAction(IDictionary<string, string> parameters, IDeepLinkHotkeyService deepLinkHotkeyService)
        {
            this.parameters = parameters;
            this.deepLinkHotkeyService = deepLinkHotkeyService;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="telemetry">The ref telemetry object.</param>
        public void Execute(ref DeepLinkTelemetry telemetry)
        {
            // The return value is ignored; the null check below is the only validation.
            DeepLinkActionHelper.TryValidateAndGetHotkey(parameters, ref telemetry, out var hotkey);

            // A missing or invalid hotkey is only logged, and nothing is shown to the user.
            if (hotkey == null)
            {
                Log.Warn("Unable to perform hotkey function via deep link, invalid hotkey");
                return;
            }

            deepLinkHotkeyService.Trigger(hotkey.Value);
        }
    }
}
