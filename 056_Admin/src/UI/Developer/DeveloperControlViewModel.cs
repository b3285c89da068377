/*
 * Holds the developer API settings shown in the admin UI as bindable properties: the API port as
 * text, and flags for enabling the API, metadata exchange and SSL. Values arrive from a
 * WebServiceSettings object through PopulateValues. Each assignment of the API port also
 * recomputes the read-only RtspPort as the next port number. Validation of the port is registered
 * once, in the constructor, together with the IsDeveloperApiEnabled flag.
 */
using System;
using System.Globalization;
using Admin.Data;
using Admin.Properties;
using Admin.UI.ValidationRules;
using Telvonex.UI.Mvvm;

namespace Admin.UI.Developer
{
    /// <summary>
    /// Server developer options.
    /// </summary>
    public class DeveloperControlViewModel : ViewModelBase, IDeveloperControlViewModel
    {
        public DeveloperControlViewModel()
        {
            RegisterValidators();
        }

        public string DeveloperApiPort
        {
            get { return Property<string>(() => DeveloperApiPort); }
            set
            {
                Property(() => DeveloperApiPort, value);
                // Runs after the value is stored, so RtspPort follows every change, whether the
                // user typed it or PopulateValues loaded it.
                UpdateRtspPort(value);
            }
        }

        public string RtspPort
        {
            get { return Property<string>(() => RtspPort); }
            private set { Property(() => RtspPort, value); }
        }

        public bool IsMetadataExchangeEnabled
        {
            get { return Property<bool>(() => IsMetadataExchangeEnabled); }
            set { Property(() => IsMetadataExchangeEnabled, value); }
        }

        public bool IsSslEnabled
        {
            get { return Property<bool>(() => IsSslEnabled); }
            set { Property(() => IsSslEnabled, value); }
        }

        public bool IsDeveloperApiEnabled
        {
            get { return Property<bool>(() => IsDeveloperApiEnabled); }
            set { Property(() => IsDeveloperApiEnabled, value); }
        }

        public bool IsModificationsAllowed
        {
            get { return Property<bool>(() => IsModificationsAllowed); }
            set { Property(() => IsModificationsAllowed, value); }
        }

        public void PopulateValues(WebServiceSettings webServiceSettings)
        {
            // Invariant culture keeps the number free of culture-specific formatting, so
            // UpdateRtspPort can parse the text back.
            DeveloperApiPort = webServiceSettings.WebServicePort.ToString(CultureInfo.InvariantCulture);
            IsDeveloperApiEnabled = webServiceSettings.UseWebServices;
            IsMetadataExchangeEnabled = webServiceSettings.UseMetadataExchange;
            IsSslEnabled = webServiceSettings.UseSsl;
        }

        private void RegisterValidators()
        {
            RegisterValidators(
                () => DeveloperApiPort,
                () => IsDeveloperApiEnabled,
                new NotEmptyStringValidation(Resources.Validation_NotEmptyPort),
                new PortValidation(65534, 1));
        }

        private void UpdateRtspPort(string serverPort)
        {
            int port;
            // For example, "8080" yields an RtspPort of "8081", while empty or non-numeric text
            // clears RtspPort instead of leaving an old value.
            if (int.TryParse(serverPort, out port))
            {
                var rtspPort = port + 1;

                RtspPort = rtspPort.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                RtspPort = String.Empty;
            }
        }
    }
}
