/*
 * Backs the general server settings page: the server HTTP port and name, proxy settings, the ports
 * derived from the HTTP port, and an identifier for the server's certificate. PopulateValues loads
 * values from ServerSettings. Setting ServerHttpPort recalculates the TCP, mobile communication,
 * mobile streaming and web proxy endpoint ports by adding offsets from the incoming ports
 * settings. The certificate identifier is read once at construction and again whenever the watched
 * service reports that it is running, and a command copies it to the clipboard. Validation rules
 * are registered once in the constructor, with the proxy rules tied to manual proxy mode.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Windows.Input;
using Admin.Data;
using Admin.Process;
using Admin.Properties;
using Admin.UI.ValidationRules;
using Telvonex.Core.Logging;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.Certificates;
using CA.Core.Common;
using CA.Core.Data;

namespace Admin.UI.General
{
    public class GeneralControlViewModel : ViewModelBase, IGeneralControlViewModel
    {
        private readonly IAdminConfiguration adminConfiguration;
        private readonly IProductInformation productInformation;
        private readonly IIncomingPortsSettings incomingPortsSettings;
        private readonly IRemotingCertificateService remotingCertificateService;
        private readonly IServiceStatus serviceStatus;
        private readonly IClipboardService clipboardService;

        public GeneralControlViewModel(
            IAdminConfiguration adminConfiguration,
            IProductInformation productInformation,
            IIncomingPortsSettings incomingPortsSettings,
            IRemotingCertificateService remotingCertificateService,
            IServiceStatus serviceStatus,
            IClipboardService clipboardService)
        {
            this.adminConfiguration = adminConfiguration;
            this.productInformation = productInformation;
            this.incomingPortsSettings = incomingPortsSettings;
            this.remotingCertificateService = remotingCertificateService;
            this.serviceStatus = serviceStatus;
            this.clipboardService = clipboardService;

            // Subscribing here lets the certificate identifier refresh when the service comes up
            // after the page was created.
            serviceStatus.StatusChanged += ServiceStatusChangeHandler;

            CopyCertificateIdCommand = new RelayCommand(CopyCertificateId);

            RegisterValidators();
            // Reading the certificate at construction fills the identifier straight away if it can
            // be read; a failure only sets the error flag.
            GetServerCertificateId();
        }

        public string ServerHttpPort
        {
            get { return Property<string>(() => ServerHttpPort); }
            set
            {
                Property(() => ServerHttpPort, value);
                // Recomputing here keeps the four derived ports in step with every change,
                // including the one made by PopulateValues.
                UpdateDependentPorts(value);
            }
        }

        public string ServerTcpPort
        {
            get { return Property<string>(() => ServerTcpPort); }
            private set { Property(() => ServerTcpPort, value); }
        }

        public string MobileCommunicationPort
        {
            get { return Property<string>(() => MobileCommunicationPort); }
            private set { Property(() => MobileCommunicationPort, value); }
        }

        public string MobileStreamingPort
        {
            get { return Property<string>(() => MobileStreamingPort); }
            private set { Property(() => MobileStreamingPort, value); }
        }
        
        public string WebProxyEndpointPort
        {
            get { return Property<string>(() => WebProxyEndpointPort); }
            private set { Property(() => WebProxyEndpointPort, value); }
        }
        
        /// <summary>
        /// Read straight from configuration on each access; no change notification is raised for
        /// it.
        /// </summary>
        public System.Windows.Visibility AcsPortVisibility
        {
            get
            {
                return adminConfiguration.IsSupportingDeveloperApi
                    ? System.Windows.Visibility.Visible
                    : System.Windows.Visibility.Collapsed;
            }
        }

        public string ServerName
        {
            get { return Property<string>(() => ServerName); }
            set { Property(() => ServerName, value); }
        }

        public string ServerVersion
        {
            get { return productInformation.ProductVersion; }
        }

        public ProxyType ProxyType
        {
            get { return Property<ProxyType>(() => ProxyType); }
            set { Property(() => ProxyType, value); }
        }

        public string ProxyAddress
        {
            get { return Property<string>(() => ProxyAddress); }
            set { Property(() => ProxyAddress, value); }
        }

        public string ProxyPort
        {
            get { return Property<string>(() => ProxyPort); }
            set { Property(() => ProxyPort, value); }
        }

        public bool IsBypassingLocal
        {
            get { return Property<bool>(() => IsBypassingLocal); }
            set { Property(() => IsBypassingLocal, value); }
        }

        public string ProxyExceptions
        {
            get { return Property<string>(() => ProxyExceptions); }
            set { Property(() => ProxyExceptions, value); }
        }

        public bool IsModificationsAllowed
        {
            get { return Property<bool>(() => IsModificationsAllowed); }
            set { Property(() => IsModificationsAllowed, value); }
        }

        /// <summary>
        /// Unlike most properties here, this one and HasServerCertificateIdError are stored through
        /// the Get and Set helpers rather than the expression-based Property calls.
        /// </summary>
        public string ServerCertificateId
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool HasServerCertificateIdError
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand CopyCertificateIdCommand { get; }

        /// <summary>
        /// ServerHttpPort is assigned last, and its setter then fills the derived ports. Invariant
        /// culture keeps the port digits plain so UpdateDependentPorts can parse them.
        /// </summary>
        public void PopulateValues(ServerSettings serverSettings)
        {
            ProxyType = serverSettings.ProxyType;
            IsBypassingLocal = serverSettings.ProxyBypass;
            ProxyAddress = serverSettings.Proxy;
            ProxyExceptions = serverSettings.ProxyExceptions;
            ProxyPort = serverSettings.ProxyPort.ToString();

            ServerName = serverSettings.ServerFriendlyName;
            ServerHttpPort = serverSettings.ServerPort.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each derived port is the HTTP port plus its own offset; with a port of 8080 and an
        /// offset of 2, the matching field shows "8082". Text that does not parse as an integer
        /// clears all four fields together.
        /// </summary>
        private void UpdateDependentPorts(string serverPort)
        {
            int port;
            if (int.TryParse(serverPort, out port))
            {
                var serverTcpPort = port + incomingPortsSettings.MainTcpPortOffset;
                var mobileCommunicationPort = port + incomingPortsSettings.AcsApiWebServerPortOffset;
                var mobileStreamingPort = port + incomingPortsSettings.AcsApiMediaPortOffset;
                var webProxyEndpointPort = port + incomingPortsSettings.WebProxyEndPointPortOffset;

                ServerTcpPort = serverTcpPort.ToString(CultureInfo.InvariantCulture);
                MobileCommunicationPort = mobileCommunicationPort.ToString(CultureInfo.InvariantCulture);
                MobileStreamingPort = mobileStreamingPort.ToString(CultureInfo.InvariantCulture);
                WebProxyEndpointPort = webProxyEndpointPort.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                ServerTcpPort = string.Empty;
                MobileCommunicationPort = string.Empty;
                MobileStreamingPort = string.Empty;
                WebProxyEndpointPort = string.Empty;
            }
        }

        private void RegisterValidators()
        {
            RegisterValidators(() => ServerHttpPort,
                new NotEmptyStringValidation(Resources.Validation_NotEmptyPort),
                new PortValidation(65533, 1024));

            RegisterValidators(() => ServerName,
                new NotEmptyStringValidation(Resources.Validation_NotEmptyServerName));

            // The three proxy rules take the ProxyType == ProxyType.Manual expression, which ties
            // the address, port and exceptions checks to manual proxy mode. The HTTP port and
            // server name rules have no such expression.
            RegisterValidators(() => ProxyAddress, () => ProxyType == ProxyType.Manual,
                new NotEmptyStringValidation(Resources.Validation_NotEmptyAddress),
                new AddressValidation());

            RegisterValidators(() => ProxyPort, () => ProxyType == ProxyType.Manual,
                new NotEmptyStringValidation(Resources.Validation_NotEmptyPort),
                new PortValidation(65535, 1));

            RegisterValidators(() => ProxyExceptions, () => ProxyType == ProxyType.Manual,
                new UrlsValidation());
        }
        
        private void ServiceStatusChangeHandler(object sender, EventArgs e)
        {
            // Only a change to Running triggers a new read; stopping or pausing the service leaves
            // the last identifier and error flag as they were.
            if (serviceStatus.CurrentStatus == ServiceControllerStatus.Running)
            {
                GetServerCertificateId();
            }
        }

        private void GetServerCertificateId()
        {
            try
            {
                var certificate = remotingCertificateService.GetCertificate();

                // A missing certificate is logged and flagged, and ServerCertificateId keeps any
                // earlier value.
                if (certificate == null)
                {
                    Log.Warn("The server certificate was not found.");

                    HasServerCertificateIdError = true;

                    return;
                }

                // The SHA-256 hash of the certificate is taken as a hexadecimal string, and
                // ServerCertificateIdConverter turns it into the displayed identifier.
                var certificateHash = certificate.GetCertHashString(HashAlgorithmName.SHA256);

                // A successful read clears any error flag left by an earlier failed attempt.
                HasServerCertificateIdError = false;
                ServerCertificateId = ServerCertificateIdConverter.ToServerCertificateId(certificateHash);
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                HasServerCertificateIdError = true;

                Log.Warn(exception);
            }
        }

        /// <summary>
        /// Copies whatever identifier is currently held, which may be unset or out of date if no
        /// certificate has been read successfully.
        /// </summary>
        private void CopyCertificateId()
        {
            clipboardService.SetText(ServerCertificateId);
        }
    }

}
