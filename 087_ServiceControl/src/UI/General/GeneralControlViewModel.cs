/*
 * Holds the general server settings edited in the settings view: server name, base HTTP port,
 * reverse proxy port and the firewall flag. Setting the base port records whether it differs from
 * the previous value and recomputes the displayed end of the port range from a configured offset.
 * It then raises change notifications for all properties. The validators cap the base port so that
 * the whole range stays within 65535, and the reverse proxy port is validated only when that
 * setting is shown.
 */
namespace ServiceControl.UI.General
{
    using System.Globalization;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using CA.Core.ApplicationSettings;
    using ServiceControl.Help;
    using ServiceControl.Properties;
    using ServiceControl.UI.ValidationRules;

    public class GeneralControlViewModel : ViewModelBase, IGeneralControlViewModel
    {
        private const string PortListTopic = "port-list";
        private readonly IIncomingPortsSettings incomingPortsSettings;

        public GeneralControlViewModel(IIncomingPortsSettings incomingPortsSettings, IServiceControlHelpService serviceControlHelpService)
        {
            this.incomingPortsSettings = incomingPortsSettings;
            // ACM's server has no reverse proxy and leaves the firewall alone (its settings refuse both).
            ShowReverseProxyPortSetting = SettingsService.Get<IProductInformation>().TelvonexProductType != CA.Core.TelvonexProductType.Acm;
            ShowFullPortListCommand = new RelayCommand(() =>
            {
                serviceControlHelpService.ShowHelpTopic(PortListTopic);
            });
            // This call must follow the ShowReverseProxyPortSetting assignment, because
            // RegisterValidators reads that flag to decide whether the reverse proxy port gets
            // validators.
            RegisterValidators();
        }


        public string ServerHttpPort
        {
            get
            {
                return Get<string>();
            }
            set
            {
                // The first assignment, when no port is set yet, never counts as a change; later
                // ones compare the old text with the new before Set, so "8080" to "8080" stays
                // unchanged.
                if (ServerHttpPort == null)
                {
                    IsBasePortChanged = false;
                }
                else
                {
                    IsBasePortChanged = ServerHttpPort != value;
                }
                Set(value);
                // The range end follows the base port; IsBasePortChanged is a plain auto-property
                // that raises no notification of its own, and the call that follows notifies all
                // properties.
                UpdateDependentPorts(value);
                NotifyAllPropertiesChanged();
            }
        }
        public string PortRangeEndPort { get { return Get<string>(); } set { Set(value); } }

        public string PortsNote { get { return Get<string>(); } set { Set(value); } }


        public string ReverseProxyPort { get { return Get<string>(); } set { Set(value); } }


        public string ServerName { get { return Get<string>(); } set { Set(value); } }


        public bool IsModificationsAllowed { get { return Get<bool>(); } set { Set(value); } }

        public bool ShowReverseProxyPortSetting
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public bool IsBasePortChanged { get; private set; }

        public ICommand ShowFullPortListCommand { get; }

        public bool IsFirewallConfigured
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public void PopulateValues(ServiceControl.Data.ServerSettings serverSettings)
        {
            ServerName = serverSettings.ServerFriendlyName;
            // Ports are written as invariant text. Assigning ServerHttpPort here also fills
            // PortRangeEndPort, and on a repeated call with a different port it sets
            // IsBasePortChanged.
            ServerHttpPort = serverSettings.ServerPort.ToString(CultureInfo.InvariantCulture);
            ReverseProxyPort = serverSettings.ReverseProxyPort.ToString(CultureInfo.InvariantCulture);
            IsFirewallConfigured = serverSettings.IsFirewallConfigured;
        }

        private void UpdateDependentPorts(string serverPort)
        {
            // Non-numeric text clears the range end; e.g. base port 8080 with an offset end of 20
            // shows 8100.
            if (int.TryParse(serverPort, out int serverPortParsed))
            {
                var serviceControlPortRangeEnd = serverPortParsed + incomingPortsSettings.ComponentInternalPortsOffsetEnd;
                PortRangeEndPort = serviceControlPortRangeEnd.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                PortRangeEndPort = string.Empty;
            }
        }

        private void RegisterValidators()
        {
            // The base port is capped so that base plus offset end stays within 65535; with an
            // offset end of 20 the highest accepted base port is 65515, and 1024 is passed as the
            // other bound.
            var maxServerPort = 65535 - incomingPortsSettings.ComponentInternalPortsOffsetEnd;
            RegisterValidators(() => ServerHttpPort, new NotEmptyStringValidation(Resources.Validation_NotEmptyPort), new PortValidation(maxServerPort, 1024));
            if (ShowReverseProxyPortSetting)
            {
                RegisterValidators(() => ReverseProxyPort, new NotEmptyStringValidation(Resources.Validation_NotEmptyPort), new PortValidation(65535, 1));
            }

            RegisterValidators(() => ServerName, new NotEmptyStringValidation(Resources.Validation_NotEmptyServerName));
        }
    }
}
