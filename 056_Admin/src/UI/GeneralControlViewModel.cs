/*
 * Holds the editable general server settings for the admin UI: HTTP port, server name and proxy
 * options. PopulateValues loads a ServerSettings into the properties. Setting ServerHttpPort
 * recalculates the read-only streaming and TCP ports. The two proxy-mode flags are one stored
 * value and its negation. Validators are registered once in the constructor, and the proxy checks
 * are tied to manual-proxy mode.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;
using Admin.Data;
using Admin.Process;
using Admin.UI.ValidationRules;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;

namespace Admin.UI
{
    public class GeneralControlViewModel : ViewModelBase, IGeneralControlViewModel
    {
        /// <summary>
        /// Read only by StreamingPortVisibility.
        /// </summary>
        private readonly IAdminConfiguration adminConfiguration;

        public GeneralControlViewModel(IAdminConfiguration adminConfiguration)
        {
            this.adminConfiguration = adminConfiguration;
            // Validators are attached once per instance here, so every covered property has its
            // checks before the first PopulateValues call.
            RegisterValidators();
        }

        #region Public properties

        public string ServerHttpPort
        {
            get { return Property(() => ServerHttpPort); }
            set
            {
                Property(() => ServerHttpPort, value);
                // Runs after the new value is stored, so StreamingPort and ServerTcpPort always
                // follow the latest HTTP port text, whether or not it is a valid number.
                UpdateDependentPorts(value);
            }
        }

        public string ServerTcpPort
        {
            get { return Property(() => ServerTcpPort); }
            // Only UpdateDependentPorts writes this, as the HTTP port plus 2.
            private set { Property(() => ServerTcpPort, value); }
        }

        public string StreamingPort
        {
            get { return Property(() => StreamingPort); }
            // Only UpdateDependentPorts writes this, as the HTTP port plus 1.
            private set { Property(() => StreamingPort, value); }
        }

        public Visibility StreamingPortVisibility
        {
            // Computed from the configuration on each read rather than stored, so it has no
            // backing value and this class never announces a change for it.
            get
            {
                if (adminConfiguration.IsStreamingPortUsed)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public string ServerName
        {
            get { return Property(() => ServerName); }
            set { Property(() => ServerName, value); }
        }

        public bool IsAutoProxyUsed
        {
            get { return Property(() => IsAutoProxyUsed); }
            set
            {
                Property(() => IsAutoProxyUsed, value);
                // IsManualProxyUsed has no stored value of its own, so a change here is also
                // announced for it.
                OnPropertiesChanged(() => IsManualProxyUsed);
            }
        }

        public bool IsManualProxyUsed
        {
            // Always the negation of IsAutoProxyUsed; setting it writes IsAutoProxyUsed, which
            // raises the notifications for both.
            get { return !IsAutoProxyUsed; }
            set { IsAutoProxyUsed = !value; }
        }

        public string ProxyAddress
        {
            get { return Property(() => ProxyAddress); }
            set { Property(() => ProxyAddress, value); }
        }

        public string ProxyPort
        {
            get { return Property(() => ProxyPort); }
            set { Property(() => ProxyPort, value); }
        }

        public bool IsBypassingLocal
        {
            get { return Property(() => IsBypassingLocal); }
            set { Property(() => IsBypassingLocal, value); }
        }

        public string ProxyExceptions
        {
            get { return Property(() => ProxyExceptions); }
            set { Property(() => ProxyExceptions, value); }
        }

        public bool IsModificationsAllowed
        {
            get { return Property(() => IsModificationsAllowed); }
            set { Property(() => IsModificationsAllowed, value); }
        }
        #endregion

        public void PopulateValues(ServerSettings serverSettings)
        {
            IsAutoProxyUsed = serverSettings.ProxyType == Telvonex.Net.ProxyType.Automatic;
            IsBypassingLocal = serverSettings.ProxyBypass;
            // Because IsManualProxyUsed writes IsAutoProxyUsed, this line decides the final mode
            // and overrides the assignment above: any ProxyType other than Explicit ends with
            // IsAutoProxyUsed true.
            IsManualProxyUsed = serverSettings.ProxyType == Telvonex.Net.ProxyType.Explicit;
            ProxyAddress = serverSettings.Proxy;
            ProxyExceptions = serverSettings.ProxyExceptions;
            ProxyPort = serverSettings.ProxyPort.ToString();
            ServerName = serverSettings.ServerFriendlyName;
            // Set last because its setter also fills StreamingPort and ServerTcpPort; for example,
            // a ServerPort of 8080 gives 8081 and 8082.
            ServerHttpPort = serverSettings.ServerPort.ToString(CultureInfo.InvariantCulture);
        }

        private void UpdateDependentPorts(string serverPort)
        {
            int portValue;
            // Null, empty or non-numeric text fails the parse and clears both dependent ports
            // instead of leaving numbers from an earlier value.
            if(Int32.TryParse(serverPort, out portValue))
            {
                var streamingPortValue = portValue + 1;
                var serverTcpPortValue = portValue + 2;
                StreamingPort = streamingPortValue.ToString(CultureInfo.InvariantCulture);
                ServerTcpPort = serverTcpPortValue.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                StreamingPort = string.Empty;
                ServerTcpPort = string.Empty;
            }
        }

        private void RegisterValidators()
        {
            // 65533 is two below the 65535 given for ProxyPort, and 65533 + 2 = 65535, so an HTTP
            // port at that limit still leaves a port number for the TCP port.
            RegisterValidators(() => ServerHttpPort,
                new NotEmptyStringValidation(Properties.Resources.Validation_NotEmptyPort), new PortValidation(65533, 1024));

            RegisterValidators(() => ServerName,
                new NotEmptyStringValidation(Properties.Resources.Validation_NotEmptyServerName));

            // These three registrations pass IsManualProxyUsed as an extra expression, which ties
            // the proxy address, port and exception checks to manual-proxy mode.
            RegisterValidators(() => ProxyAddress, () => IsManualProxyUsed,
                new NotEmptyStringValidation(Properties.Resources.Validation_NotEmptyAddress), new AddressValidation());

            RegisterValidators(() => ProxyPort, () => IsManualProxyUsed,
                new NotEmptyStringValidation(Properties.Resources.Validation_NotEmptyPort), new PortValidation(65535, 1));

            RegisterValidators(() => ProxyExceptions, () => IsManualProxyUsed,
                new UrlsValidation());
        }
    }
}
