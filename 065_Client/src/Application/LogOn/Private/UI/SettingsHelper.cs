/*
 * Picks the startup server from application settings: the custom startup server when custom
 * startup is enabled, otherwise the server selected last.
 */
namespace Client.Application.LogOn.Private.UI {
    using Telvonex.ClientCommunication.Servers;

    internal class SettingsHelper : ISettingsHelper {
        public ServerId GetSelectedServerIdFromSettings() {
            if (Properties.Settings.Default.IsUsingCustomStartupServer) {
                return Properties.Settings.Default.CustomStartupServer;
            }

            return Properties.Settings.Default.LastSelectedServer;
        }
    }

    internal interface ISettingsHelper {
        ServerId GetSelectedServerIdFromSettings();
    }
}
