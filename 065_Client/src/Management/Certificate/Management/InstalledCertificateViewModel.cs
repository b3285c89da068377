/*
 * Represents one certificate installed on one device, or an empty row for a device that has no
 * certificate, for display in a filterable list. Both constructors look up the device on the
 * selected server in the device cache and copy its MAC address, address and host name. Setting
 * ExpirationStatus also sets the warning icon and tooltip text, so the assignment in each
 * constructor fills them before the row is shown.
 */
extern alias Core;
using System;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Themes;
using Core::CA.Core.IO;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Management
{
    public class InstalledCertificateViewModel : ViewModelBase, IFilterable
    {
        /// <summary>
        /// Dates become short date strings in the current culture here, so filtering and display
        /// work on that text and not on the date values.
        /// </summary>
        public InstalledCertificateViewModel(IServerSelectionService serverSelectionService, IDeviceCache deviceCache, Dot1XCertificateDto dto, Int32 deviceId)
        {
            var serverId = serverSelectionService.SelectedServerId;
            var deviceViewModel = deviceCache.Devices.GetDeviceViewModel(serverId, deviceId);

            this.CertificateId = dto.Id;
            this.CertficateType = dto.CertificateType;
            this.IssuedBy = CertificateViewModel.GetDisplayName(dto.Issuer);
            this.IssuedTo = CertificateViewModel.GetDisplayName(dto.Subject);
            this.IssueDate = dto.ValidFrom.ToShortDateString();
            this.ExpirationDate = dto.ValidTo.ToShortDateString();
            this.DeviceMacAddress = deviceViewModel.MacAddress;
            this.DeviceAddress = deviceViewModel.DisplayAddressString;
            this.DeviceHostName = deviceViewModel.DisplayHostnameString;
            this.ExpirationStatus = dto.ExpirationStatus.ToCertificateExpirationStatus();
        }

        /// <summary>
        /// Placeholder for a device without a certificate: id -1, type None, empty text and status
        /// Ok, which leaves no icon and an empty warning message.
        /// </summary>
        public InstalledCertificateViewModel(
            IServerSelectionService serverSelectionService,
            IDeviceCache deviceCache,
            Int32 deviceId)
        {
            var serverId = serverSelectionService.SelectedServerId;
            var deviceViewModel = deviceCache.Devices.GetDeviceViewModel(serverId, deviceId);

            this.CertificateId = -1;
            this.CertficateType = CertificateTypeDto.None;
            this.IssuedBy = string.Empty;
            this.IssuedTo = string.Empty;
            this.IssueDate = string.Empty;
            this.ExpirationDate = string.Empty;
            this.DeviceMacAddress = deviceViewModel.MacAddress;
            this.DeviceAddress = deviceViewModel.DisplayAddressString;
            this.DeviceHostName = deviceViewModel.DisplayHostnameString;
            this.ExpirationStatus = CertificateExpirationStatus.Ok;
        }

        public Int32 CertificateId
        {
            get { return this.Get<Int32>(); }
            set { this.Set(value); }
        }

        public CertificateTypeDto CertficateType
        {
            get { return this.Get<CertificateTypeDto>(); }
            set { this.Set(value); }
        }

        public String IssuedBy
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        public String IssuedTo
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        public String IssueDate
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        public String ExpirationDate
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        public String DeviceMacAddress
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Get-only, so DeviceAddress and DeviceHostName are fixed at construction, unlike the
        /// other display values.
        /// </summary>
        public String DeviceAddress { get; }

        public String DeviceHostName { get; }

        public CertificateExpirationStatus ExpirationStatus
        {
            get { return this.Get<CertificateExpirationStatus>(); }
            set
            {
                this.Set(value);
                // Runs after Set, so ExpirationStatusChanged reads the new status.
                ExpirationStatusChanged();
            }
        }

        /// <summary>
        /// True for both AboutToExpire and Expired, or any status other than Ok.
        /// </summary>
        public Boolean HasExpirationWarning => this.ExpirationStatus != CertificateExpirationStatus.Ok;

        public ImageSource ExpirationDateIcon
        {
            get { return this.Get<ImageSource>(); }
            private set { this.Set(value); }
        }

        public String ExpirationWarningMessage
        {
            get { return this.Get<String>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// Matching covers the display text only; id, type and expiration status cannot be filtered
        /// on. The placeholder row still matches on its device fields.
        /// </summary>
        public Object[] GetFilterableObjects()
        {
            return new Object[]
            {
                this.IssuedBy,
                this.IssuedTo,
                this.IssueDate,
                this.ExpirationDate,
                this.DeviceMacAddress,
                this.DeviceAddress,
                this.DeviceHostName
            };
        }

        private void ExpirationStatusChanged()
        {
            // AboutToExpire shows the warning icon and Expired shows the expired icon, each with
            // its own tooltip; any other status clears both.
            if (this.ExpirationStatus == CertificateExpirationStatus.AboutToExpire)
            {
                this.ExpirationDateIcon = ThemeImageConstants.Warning;
                this.ExpirationWarningMessage = Properties.Resources.CertificateManagement_CertificateIsAboutToExpire_ToolTip;
            }
            else if (this.ExpirationStatus == CertificateExpirationStatus.Expired)
            {
                this.ExpirationDateIcon = ThemeImageConstants.CertificateExpired;
                this.ExpirationWarningMessage = Properties.Resources.CertificateManagement_CertificateExpired_ToolTip;
            }
            else
            {
                this.ExpirationDateIcon = null;
                this.ExpirationWarningMessage = String.Empty;
            }
        }
    }
}
