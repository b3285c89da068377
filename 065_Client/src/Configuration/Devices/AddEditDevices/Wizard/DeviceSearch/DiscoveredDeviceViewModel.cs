/*
 * Wraps one discovered device for the device search list. It exposes display fields from the
 * DiscoveredDevice, derives a single status object from its error flags, and keeps IsChecked
 * consistent with errors. The parameters supply the device, a credential-edit action and a
 * ShouldCheckDevices predicate, which is asked again whenever the check state is recomputed.
 * Update merges a fresh discovery result into the held device, and UpdateCredentials applies a
 * verified-credential result. Both end by notifying every property. Checking a device that has
 * invalid credentials opens the credential editor at once.
 */
using Client.Configuration.Discovery;
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Configuration.Devices.AddEditDevices.Wizard.Status;
using Client.Properties;
using JetBrains.Annotations;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using Telvonex.Core.Contracts;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public class DiscoveredDeviceViewModel : ViewModelBase, IDiscoveredDeviceViewModel
    {
        private readonly ICommand editCredentialsCommand;
        /// <summary>
        /// Called again at construction, when an error clears and when credentials are verified, so
        /// its answer may differ between calls.
        /// </summary>
        private readonly Func<bool> shouldCheckDevices;
        /// <summary>
        /// Set only by UpdateCredentials and never cleared. Once it is true, later Update calls
        /// keep CredentialStatus at Verified instead of taking the rediscovered value.
        /// </summary>
        private bool isCredentialsSet;

        public DiscoveredDeviceViewModel([NotNull] DiscoveredDeviceParameters parameters)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            var editCredentialsAction = parameters.EditCredentials;
            // The command hands this view model to the supplied edit action. The same command
            // instance is given to every credential status object that Status creates.
            this.editCredentialsCommand = new RelayCommand(() => editCredentialsAction(this));

            Device = parameters.Device;
            this.shouldCheckDevices = parameters.ShouldCheckDevices;
            // Devices with errors start unchecked, and error-free ones follow the predicate.
            // Device must be assigned first because HasError reads it.
            IsChecked = !HasError && this.shouldCheckDevices();
        }

        public event EventHandler<EventArgs> IsCheckedChanged;

        public bool IsChecked
        {
            get { return Property(() => IsChecked); }
            set
            {
                // On a real change, IsCheckedChanged is raised first, then the credential editor
                // opens if the device is now checked and has invalid credentials.
                if(Property(() => IsChecked, value))
                {
                    OnIsCheckedChanged(EventArgs.Empty);
                    EditInvalidCredentials();
                }
            }
        }

        public bool CanEditInvalidCredentials => IsChecked && HasInvalidCredentials;

        public DisplayAddress DisplayAddress => Device.DisplayAddress;

        public string MacAddress => Device.MacAddress;

        public string Model => Device.Model;

        public Guid DeviceIdentifier => Device.DeviceIdentifier;

        public bool HasError => Device.ErrorStatusDto.HasError;

        public IStatusViewModel Status
        {
            get
            {
                var errorStatus = Device.ErrorStatusDto;

                // The checks run in priority order and the first match wins. For example, a device
                // with both a communication error and invalid credentials shows the communication
                // text. Each read builds a new status object.
                if(IsVerifyingCredentials)
                {
                    return new TextStatus(Resources.DiscoveredDeviceViewModel_VerifyingPassword);
                }
                if(errorStatus.IsTrustError)
                {
                    return new TextStatus(Resources.DeviceStatus_TrustError);
                }
                if(errorStatus.IsCommunicationError)
                {
                    return new TextStatus(Resources.DeviceStatus_CommunicationError);
                }
                if(errorStatus.CredentialStatus == CredentialStatus.ModelWithoutPassword)
                {
                    return new InvalidCredentialsWithInsecureDeviceStatus(this.editCredentialsCommand);
                }
                if(errorStatus.CredentialStatus == CredentialStatus.InvalidCredentials)
                {
                    // Invalid credentials on a device without digest support get the insecure
                    // variant, which differs only in its description text.
                    return Device.IsSupportingDigest
                               ? (IStatusViewModel)new InvalidCredentialsStatus(this.editCredentialsCommand)
                               : new InvalidCredentialsWithInsecureDeviceStatus(this.editCredentialsCommand);
                }
                if(errorStatus.IsModelNotSupported)
                {
                    return new TextStatus(Resources.DeviceStatus_ModelNotSupported);
                }
                if(errorStatus.IsFirmwareObsolete)
                {
                    return new TextStatus(Resources.DeviceStatus_ObsoleteFirmware);
                }
                if (errorStatus.IsCompanionLine)
                {
                    return new TextStatus(Resources.Device_OperationResult_CompanionLine);
                }
                return new OkStatus();
            }
        }

        public bool UseHostNameWhenPossible
        {
            get => Device.UseHostNameWhenPossible;
            set
            {
                // Only a real change writes the flag and notifies DisplayAddress, which is read
                // from the device again afterwards.
                if (Device.UseHostNameWhenPossible != value)
                {
                    Device.UseHostNameWhenPossible = value;
                    this.OnPropertiesChanged(() => this.DisplayAddress);
                }
            }
        }

        public bool HasInvalidCredentials => Device.ErrorStatusDto.HasInvalidCredentials;

        public bool HasInsecureCommunication => !Device.IsSupportingDigest;

        public bool IsVerifyingCredentials
        {
            get { return Property(() => IsVerifyingCredentials); }
            set
            {
                if (Property(() => IsVerifyingCredentials, value))
                {
                    this.OnPropertiesChanged(() => Status);
                }
            }
        }

        public DiscoveredDevice Device { get; private set; }

        public void Update(DiscoveredDevice updatedDevice)
        {
            Parameter.RequiresNotNull(updatedDevice, nameof(updatedDevice));

            // Captured before merging, so the change in error state can be detected afterwards.
            var hadError = HasError;
            this.Device.IpAddress = updatedDevice.IpAddress;
            this.Device.HostName = updatedDevice.HostName;
            this.Device.Port = updatedDevice.Port;
            this.Device.IsSupportingDigest = updatedDevice.IsSupportingDigest;
            // Address, host name, port, digest support and manufacturer always take the new value.
            // Model, password protection and maximum password length keep the existing value
            // unless it is blank, null or 0 respectively.
            this.Device.Model = string.IsNullOrWhiteSpace(this.Device.Model) ? updatedDevice.Model : this.Device.Model;
            this.Device.Manufacturer = updatedDevice.Manufacturer;
            this.Device.IsPasswordProtected = this.Device.IsPasswordProtected ?? updatedDevice.IsPasswordProtected;
            this.Device.MaxPasswordLength = this.Device.MaxPasswordLength == 0 ? updatedDevice.MaxPasswordLength : this.Device.MaxPasswordLength;

            // Communication and certificate flags are replaced. The firmware, model-support, ONVIF
            // and companion-line flags are ORed, so once set they stay set through later updates.
            this.Device.ErrorStatusDto.IsCommunicationError = updatedDevice.ErrorStatusDto.IsCommunicationError;
            this.Device.ErrorStatusDto.IsCertificateError = updatedDevice.ErrorStatusDto.IsCertificateError;
            this.Device.ErrorStatusDto.IsCertificateAuthorityExpired = updatedDevice.ErrorStatusDto.IsCertificateAuthorityExpired;
            this.Device.ErrorStatusDto.IsCertificateNameMismatch = updatedDevice.ErrorStatusDto.IsCertificateNameMismatch;
            this.Device.ErrorStatusDto.CredentialStatus = this.isCredentialsSet
                                                              ? CredentialStatus.Verified
                                                              : updatedDevice.ErrorStatusDto.CredentialStatus;
            this.Device.ErrorStatusDto.IsFirmwareObsolete = this.Device.ErrorStatusDto.IsFirmwareObsolete || updatedDevice.ErrorStatusDto.IsFirmwareObsolete;
            this.Device.ErrorStatusDto.IsModelNotSupported = this.Device.ErrorStatusDto.IsModelNotSupported || updatedDevice.ErrorStatusDto.IsModelNotSupported;
            this.Device.ErrorStatusDto.IsUnsupportedOnvifDevice = this.Device.ErrorStatusDto.IsUnsupportedOnvifDevice || updatedDevice.ErrorStatusDto.IsUnsupportedOnvifDevice;
            this.Device.ErrorStatusDto.IsCompanionLine = Device.ErrorStatusDto.IsCompanionLine || updatedDevice.ErrorStatusDto.IsCompanionLine;
            
            // if no error occurred, check the device
            if (hadError && !HasError)
            {
                // Error just cleared, so the predicate is applied again. Setting IsChecked may
                // open the credential editor through the setter.
                IsChecked = this.shouldCheckDevices();
            }
            else if (!hadError && HasError)
            {
                // A device that just gained an error is unchecked. If the error state did not
                // change, IsChecked is left as it was.
                IsChecked = false;
            }
            
            // Many derived properties read the mutated Device directly, so all of them are
            // refreshed at once.
            NotifyAllPropertiesChanged();
        }

        public void UpdateErrorStatus(ErrorStatusDto errorStatus)
        {
            // Replaces the whole error status object, unlike Update, which merges field by field.
            // IsChecked is not recomputed here.
            Device.ErrorStatusDto = errorStatus;
            NotifyAllPropertiesChanged();
        }

        public void UpdateCredentials(WindowsClientApi.DeviceHandling.DeviceCredentials.VerifiedDeviceDto verifiedDevice, string userName, string password, bool useDigest)
        {
            // CredentialStatus becomes Verified, and isCredentialsSet keeps it that way through
            // later Update calls. The firmware, model-support and companion-line flags are taken
            // from the verified result rather than ORed.
            Device.ErrorStatusDto.CredentialStatus = CredentialStatus.Verified;
            Device.ErrorStatusDto.IsFirmwareObsolete = verifiedDevice.ErrorStatusDto.IsFirmwareObsolete;
            Device.ErrorStatusDto.IsModelNotSupported = verifiedDevice.ErrorStatusDto.IsModelNotSupported;
            Device.ErrorStatusDto.IsCompanionLine = verifiedDevice.ErrorStatusDto.IsCompanionLine;

            Device.IsPasswordProtected = verifiedDevice.IsPasswordProtected;
            Device.MaxPasswordLength = verifiedDevice.MaxPasswordLength;
            Device.InterfaceId = verifiedDevice.InterfaceId;
            isCredentialsSet = true;

            // Clearing IsVerifyingCredentials lets Status fall through to the error checks again.
            // IsChecked is recomputed before the remaining fields are copied, and HasError reads
            // the error status, which is already updated.
            IsVerifyingCredentials = false;
            IsChecked = !HasError && this.shouldCheckDevices();

            Device.UserName = userName;
            Device.Password = password;
            Device.IsSupportingDigest = useDigest;
            Device.IsHttpsEnabled = verifiedDevice.IsHttpsEnabled;
            Device.Model = verifiedDevice.Model;
            Device.Manufacturer = verifiedDevice.Manufacturer;
            Device.MacAddress = verifiedDevice.MacAddress;

            NotifyAllPropertiesChanged();
        }

        public object[] GetFilterableObjects()
        {
            // Returns the values a list filter can match against. Status.Description builds a
            // fresh status object on each call.
            return new object[]
            {
                Device.HostName,
                Device.IpAddress, 
                this.DisplayAddress, 
                MacAddress, 
                Model, 
                Status.Description
            };
        }

        protected virtual void OnIsCheckedChanged(EventArgs e)
        {
            this.RaiseEvent(this.IsCheckedChanged, e);
        }

        /// <summary>
        /// After the edit command's Execute returns, HasError is read again. A device still in
        /// error is unchecked, which re-enters the setter but stops there because
        /// CanEditInvalidCredentials is then false. Otherwise Status is refreshed, and setting
        /// IsChecked to true is a no-op when it is already true.
        /// </summary>
        private void EditInvalidCredentials()
        {
            if(CanEditInvalidCredentials)
            {
                this.editCredentialsCommand.Execute(this);
                if(HasError)
                {
                    IsChecked = false;
                    return;
                }
                OnPropertiesChanged(() => Status);
                IsChecked = true;
            }
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // The null-conditional call makes raising with no subscribers a no-op.
            handler?.Invoke(this, e);
        }
    }
}
