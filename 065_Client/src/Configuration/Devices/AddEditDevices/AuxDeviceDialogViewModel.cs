/*
 * Backs a dialog that edits the name, address, port and credentials of one or more auxiliary
 * devices at once. The constructor fills the fields from the devices: with one device the real
 * values, and with several each field shows the difference marker wherever the devices disagree.
 * On OK, OnOk checks the entered name against the device cache for each server and may ask the
 * user whether to continue. UpdateDevices then writes every changed field into the
 * EditAuxDeviceRequestDto items of AuxDevices. Fields still holding the marker are skipped by both
 * validation and write-back.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using CA.Core.FeatureToggling;
using CA.Core.Net;
using Client.Common.Cache.Devices;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.CameraConfiguration.Validators;
using Client.Configuration.Devices.AddEditDevices.Validators;
using AddressValidator = Client.Configuration.Devices.AddEditDevices.Validators.AddressValidator;
using PortValidator = Client.Configuration.Devices.AddEditDevices.Validators.PortValidator;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class AuxDeviceDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Shown in a field when the selected devices hold different values. A field still equal to
        /// it counts as untouched, so each device keeps its own value. Example: names "A" and "B"
        /// give "---".
        /// </summary>
        private const string DifferenceMarker = "---";
        private readonly IViewService viewService;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly IDevelopmentFeatures developmentFeatures;

        /// <summary>
        /// Resolves the view and device cache services through ServiceLocator and passes them on.
        /// </summary>
        public AuxDeviceDialogViewModel(IEnumerable<EditAuxDeviceRequestDto> auxDevices, IDevelopmentFeatures developmentFeatures) : this(auxDevices, ServiceLocator.Get<IViewService>(), ServiceLocator.Get<IDeviceCacheService>(), developmentFeatures)
        {
        }

        public AuxDeviceDialogViewModel(IEnumerable<EditAuxDeviceRequestDto> auxDevices, IViewService viewService, IDeviceCacheService deviceCacheService, IDevelopmentFeatures developmentFeatures)
        {
            // At least one device is required, and each needs a DeviceConnection, because the
            // properties and UpdateDevices read it without null checks.
            Parameter.Requires(auxDevices != null && auxDevices.Any());
            Parameter.Requires(auxDevices.All(x => x.DeviceConnection != null));

            this.viewService = viewService;
            this.deviceCacheService = deviceCacheService;
            this.developmentFeatures = developmentFeatures;
            AuxDevices = auxDevices;

            Title = Resources.OtherDevices_Edit_Title;

            // Validators only store lambdas here. The password box is created before
            // UpdateProperties fills the fields, because the password validator's condition reads
            // SecurePasswordBoxViewModel.
            ConfigureValidators();
            InitializeSecurePasswordBox();
            UpdateProperties();
        }

        #region Properties

        public string Title { get => Get<string>(); private set => Set(value); }

        public string Name { get => Get<string>(); set => Set(value); }

        public string Address { get => Get<string>(); set => Set(value); }

        public string Port { get => Get<string>(); set => Set(value); }

        public string Username { get => Get<string>(); set => Set(value); }

        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; private set; }

        /// <summary>
        /// Name and address belong to a single device, so they are editable only when exactly one
        /// device is being edited.
        /// </summary>
        public bool AllowEditName => AuxDevices.Count() == 1;

        public bool AllowEditAddress => AuxDevices.Count() == 1 && AllowEditConnectionInfo;

        /// <summary>
        /// Port is editable only when no device's main address is a web URI and the feature toggle
        /// allows connection edits.
        /// </summary>
        public bool AllowEditPort => AuxDevices.All(device => !UriHelper.IsWebUri(device.DeviceConnection.MainAddress)) && AllowEditConnectionInfo;

        public bool AllowEditConnectionInfo => developmentFeatures.AllowEditCameraConnectionConfiguration;

        internal IEnumerable<EditAuxDeviceRequestDto> AuxDevices { get; }

        #endregion

        protected override bool OnOk()
        {
            // Once the user answers Yes, the || short-circuits, so later servers do not show the
            // prompt again.
            bool overrideValidation = false;
            foreach (var serverId in AuxDevices.Select(i => i.ServerId).Distinct())
            {
                if (AllowEditName)
                {
                    // Ids of cached devices on this server that already carry the entered name,
                    // minus the devices being edited, so keeping a device's own name is not a
                    // clash.
                    var usedNames = deviceCacheService.DeviceList.Where(device => device.Id.HasValue && device.ServerId == serverId && device.Name == Name).Select(device => device.Id.Value).Except(AuxDevices.Select(device => device.DeviceEntity.Id));

                    if (usedNames.Any())
                    {
                        overrideValidation = overrideValidation || viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.DeviceDialog_NonUniqueName), Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.DeviceNameNotUnique) == MessageBoxResult.Yes;

                        if (!overrideValidation)
                        {
                            // Answering No returns false before UpdateDevices runs, so no device
                            // is changed.
                            return false;
                        }
                    }
                }
            }

            UpdateDevices();

            return true;
        }

        private void UpdateDevices()
        {
            foreach (var auxDevice in AuxDevices)
            {
                // A field is written only when it is editable, no longer shows the marker and
                // differs from the device's current value.
                if (AllowEditName && Name != DifferenceMarker && auxDevice.Name != Name)
                {
                    auxDevice.Name = Name;
                }

                // An IP address goes to IpAddress. An http, https or rtsp URI goes to
                // CustomAddress for ACAP_4 devices and otherwise to Hostname with the scheme
                // stripped. Anything else is taken as a bare hostname.
                if (AllowEditAddress && Address != DifferenceMarker && auxDevice.DeviceConnection.MainAddress != Address)
                {
                    if (IPAddressHelper.IsIpAddress(Address))
                    {
                        auxDevice.DeviceConnection.IpAddress = Address;
                        auxDevice.DeviceConnection.CommunicationMode = CommunicationMode.ViaIpAddress;
                    }
                    else if (UriHelper.HasScheme(Address, "http", "https", "rtsp"))
                    {
                        if (auxDevice.ApiModeDto == ApiModeDto.ACAP_4)
                        {
                            auxDevice.DeviceConnection.CustomAddress = Address;
                            auxDevice.DeviceConnection.CommunicationMode = CommunicationMode.ViaCustomAddress;
                        }
                        else
                        {
                            // Only https and http change Protocol; an rtsp address keeps the
                            // device's current protocol.
                            if (UriHelper.HasScheme(Address, "https"))
                            {
                                auxDevice.DeviceConnection.Protocol = DeviceProtocol.Https;
                            }
                            if (UriHelper.HasScheme(Address, "http"))
                            {
                                auxDevice.DeviceConnection.Protocol = DeviceProtocol.Http;
                            }

                            auxDevice.DeviceConnection.Hostname = UriHelper.RemoveProtocol(UriHelper.CleanUpAddress(Address));
                            auxDevice.DeviceConnection.CommunicationMode = CommunicationMode.ViaHostname;
                        }
                    }
                    else
                    {
                        auxDevice.DeviceConnection.Hostname = Address;
                        auxDevice.DeviceConnection.CommunicationMode = CommunicationMode.ViaHostname;
                    }
                }

                if (AllowEditPort && Port != DifferenceMarker)
                {
                    // Example: Port "8080" on a device with MainPort 80 and protocol Http is
                    // stored as HttpPort 8080, and the protocol stays Http.
                    int port = ParseInt(Port);
                    if (port != auxDevice.DeviceConnection.MainPort)
                    {
                        // Port 443, or a device already using HTTPS, keeps HTTPS. Any other port is
                        // stored as the HTTP port, and the protocol is switched to HTTP.
                        if (port == 443 || auxDevice.DeviceConnection.Protocol == DeviceProtocol.Https)
                        {
                            auxDevice.DeviceConnection.HttpsPort = port;
                            auxDevice.DeviceConnection.Protocol = DeviceProtocol.Https;
                        }
                        else
                        {
                            auxDevice.DeviceConnection.HttpPort = port;
                            auxDevice.DeviceConnection.Protocol = DeviceProtocol.Http;
                        }
                    }
                }

                // Username is applied even when several devices are edited, and any change flags
                // the credentials as changed so they are sent on.
                if (Username != DifferenceMarker && auxDevice.DeviceCredentialsDto.Username != Username)
                {
                    auxDevice.DeviceCredentialsDto.Username = Username;
                    auxDevice.IsCredentialsChanged = true;
                }

                // The box starts out showing a dummy password, so stored passwords stay untouched
                // until that state is cleared. After that, the box's password is written to every
                // device.
                if (!SecurePasswordBoxViewModel.IsShowingDummyPassword)
                {
                    auxDevice.DeviceCredentialsDto.Password = SecurePasswordBoxViewModel.Password;
                    auxDevice.IsCredentialsChanged = true;
                }
            }
        }

        private void UpdateProperties()
        {
            // With one device the fields show its actual values; with several,
            // GetDifferenceMarkerOrValue decides each field.
            if (AuxDevices.Count() == 1)
            {
                EditAuxDeviceRequestDto auxDevice = AuxDevices.Single();
                Name = auxDevice.Name;
                Address = auxDevice.DeviceConnection.MainAddress;
                Port = auxDevice.DeviceConnection.MainPort.ToString(CultureInfo.InvariantCulture);
                Username = auxDevice.DeviceCredentialsDto.Username;
            }
            else
            {
                Name = GetDifferenceMarkerOrValue(nameof(Name), DifferenceMarker);
                Address = GetDifferenceMarkerOrValue(nameof(Address), DifferenceMarker);
                Port = GetDifferenceMarkerOrValue(nameof(Port), DifferenceMarker);
                Username = GetDifferenceMarkerOrValue(nameof(Username), DifferenceMarker);
            }
        }

        /// <summary>
        /// Returns the value all devices share for the named property, cast to T through object, or
        /// the marker when any two devices differ. Example: MainPorts 80 and 80 give "80", while 80
        /// and 443 give "---". An unknown property name throws ArgumentException.
        /// </summary>
        private T GetDifferenceMarkerOrValue<T>(string propertyName, T differenceMarker)
        {
            switch (propertyName)
            {
                case nameof(Name):
                    var names = AuxDevices.Select(x => x.Name).Distinct();
                    return names.Count() > 1 ? differenceMarker : (T)(object)AuxDevices.First().Name;

                case nameof(Address):
                    var addresses = AuxDevices.Select(x => x.DeviceConnection.MainAddress).Distinct();
                    return addresses.Count() > 1 ? differenceMarker : (T)(object)AuxDevices.First().DeviceConnection.MainAddress;

                case nameof(Port):
                    var ports = AuxDevices.Select(x => x.DeviceConnection.MainPort).Distinct();
                    return ports.Count() > 1 ? differenceMarker : (T)(object)AuxDevices.First().DeviceConnection.MainPort.ToString(CultureInfo.InvariantCulture);

                case nameof(Username):
                    var usernames = AuxDevices.Select(x => x.DeviceCredentialsDto.Username).Distinct();
                    return usernames.Count() > 1 ? differenceMarker : (T)(object)AuxDevices.First().DeviceCredentialsDto.Username;
                default:
                    throw new System.ArgumentException($"Invalid {nameof(propertyName)}: {propertyName}");
            }
        }

        private void InitializeSecurePasswordBox()
        {
            SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(false)
            {
                IsShowingDummyPassword = true,
                IsEnabled = true
            };
        }

        private void ConfigureValidators()
        {
            // Each validator runs only while its condition holds, so fields that are locked or
            // still show the marker are not validated.
            RegisterValidators(() => Name, () => AllowEditName && Name != DifferenceMarker, new TextValidator(Resources.ValidationRuleMessage_EnterName));
            RegisterValidators(() => Address, () => AllowEditAddress && Address != DifferenceMarker, new AddressValidator());
            RegisterValidators(() => Port, () => AllowEditPort && Port != DifferenceMarker, new PortValidator());
            RegisterValidators(() => Username, () => Username != DifferenceMarker, new UserNameValidator(true, false));
            RegisterValidators(() => SecurePasswordBoxViewModel.Password, () => !SecurePasswordBoxViewModel.IsValid, new DevicePasswordValidationRule());
        }

        /// <summary>
        /// Returns the parsed integer, or -1 for null, empty or non-numeric text such as "abc".
        /// </summary>
        private static int ParseInt(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                int parsedValue;
                if (int.TryParse(text, out parsedValue))
                    return parsedValue;
            }

            return -1;
        }
    }
}
