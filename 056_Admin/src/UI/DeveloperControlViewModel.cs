/*
 * Holds the developer web-service settings for editing: the API port, enable flags for the API,
 * metadata exchange and SSL, and a read-only RTSP port. PopulateValues copies a WebServiceSettings
 * object in. Every assignment to DeveloperApiPort, including the one in PopulateValues, recomputes
 * RtspPort from the new text.
 */
using System.Globalization;

namespace Admin.UI
{
    using System.Linq.Expressions;
    using Properties;
    using Telvonex.UI.Mvvm;
    using ValidationRules;

    public class DeveloperControlViewModel : ViewModelBase, IDeveloperControlViewModel
    {
        public DeveloperControlViewModel()
        {
            RegisterValidators();
        }

        public string DeveloperApiPort
        {
            get { return Property(() => DeveloperApiPort); }
            set
            {
                Property(() => DeveloperApiPort, value);
                UpdateRtspPort(value);
            }
        }

        public string RtspPort
        {
            get { return Property(() => RtspPort); }
            private set { Property(() => RtspPort, value); }
        }

        public bool IsMetadataExchangeEnabled
        {
            get { return Property(() => IsMetadataExchangeEnabled); }
            set { Property(() => IsMetadataExchangeEnabled , value); }
        }

        public bool IsSslEnabled
        {
            get { return Property(() => IsSslEnabled); }
            set { Property(() => IsSslEnabled, value); }
        }

        public bool IsDeveloperApiEnabled
        {
            get { return Property(() => IsDeveloperApiEnabled); }
            set { Property(() => IsDeveloperApiEnabled, value); }
        }

        public bool IsModificationsAllowed
        {
            get { return Property(() => IsModificationsAllowed); }
            set { Property(() => IsModificationsAllowed, value); }
        }

        public void PopulateValues(Data.WebServiceSettings webServiceSettings)
        {
            // The port is written through the DeveloperApiPort setter, so RtspPort is filled in as
            // a side effect.
            DeveloperApiPort = webServiceSettings.WebServicePort.ToString(CultureInfo.InvariantCulture);
            IsDeveloperApiEnabled = webServiceSettings.UseWebServices;
            IsMetadataExchangeEnabled = webServiceSettings.UseMetadataExchange;
            IsSslEnabled = webServiceSettings.UseSsl;
        }

        private void RegisterValidators()
        {
            // The port rules are registered against both the port text and IsDeveloperApiEnabled.
            // The port must be non-empty and pass PortValidation.
            RegisterValidators(() => DeveloperApiPort, () => IsDeveloperApiEnabled,
                               new NotEmptyStringValidation(Resources.Validation_NotEmptyPort),
                               new PortValidation());
        }

        /// <summary>
        /// The RTSP port is the API port plus one, so "8080" gives "8081". Text that does not
        /// parse, such as "" or "abc", clears it to an empty string.
        /// </summary>
        private void UpdateRtspPort(string serverPort)
        {
            int port;
            if (int.TryParse(serverPort, out port))
                RtspPort = (++port).ToString(CultureInfo.InvariantCulture);
            else
                RtspPort = string.Empty;
        }
    }
}
