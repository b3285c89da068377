/*
 * Turns a Dot1XCertificateDto into display-ready values for one certificate row: readable issuer
 * and subject names, short-date strings, the devices of the selected server that use the
 * certificate, and an expiration icon and tooltip. The constructor derives everything from the DTO
 * and the device cache. Setting ExpirationStatus keeps the icon and warning message in step with
 * the status. GetFilterableObjects hands the row's visible text and the MAC addresses of its
 * devices to the IFilterable consumer. GetDisplayName is public and static, so it needs no
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Themes;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate
{
    public class CertificateViewModel : ViewModelBase, IFilterable
    {
        public CertificateViewModel(IServerSelectionService serverSelectionService,
            IDeviceCache deviceCache,
            Dot1XCertificateDto dto)
        {
            // Devices are looked up for the currently selected server only, so devices of any
            // other server never appear in DevicesInstalledOn.
            var devices = deviceCache.Devices.GetDeviceViewModels(serverSelectionService.SelectedServerId);

            CertificateId = dto.Id;
            CertficateType = dto.CertificateType;
            IssuedBy = GetDisplayName(dto.Issuer);
            IssuedTo = GetDisplayName(dto.Subject);
            // ToShortDateString formats with the current culture, so these strings, and the filter
            // text built from them, follow the user's locale.
            IssueDate = dto.ValidFrom.ToShortDateString();
            ExpirationDate = dto.ValidTo.ToShortDateString();
            // The Where is deferred: it is re-run against dto.UsedBy every time DevicesInstalledOn
            // is enumerated, including each read of NumberOfDevicesInstalledOn and each call to
            // GetFilterableObjects.
            DevicesInstalledOn = devices.Where(device => dto.UsedBy.Contains(device.DeviceId.Id));
            IsIncomplete = dto.IsIncomplete;
            // Assigned last so that the setter's call to ExpirationStatusChanged fills
            // ExpirationDateIcon and ExpirationWarningMessage from the final status.
            ExpirationStatus = dto.ExpirationStatus.ToCertificateExpirationStatus();
        }

        public int CertificateId
        {
            get => Get<int>();
            set => Set(value);
        }

        public CertificateTypeDto CertficateType
        {
            get => Get<CertificateTypeDto>();
            set => Set(value);
        }

        public string IssuedBy
        {
            get => Get<string>();
            set => Set(value);
        }

        public string IssuedTo
        {
            get => Get<string>();
            set => Set(value);
        }

        public string IssueDate
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ExpirationDate
        {
            get => Get<string>();
            set => Set(value);
        }

        public IEnumerable<DeviceViewModel> DevicesInstalledOn
        {
            get => Get<IEnumerable<DeviceViewModel>>();
            set => Set(value);
        }

        public bool IsIncomplete
        {
            get => Get<bool>();
            set => Set(value);
        }

        public CertificateExpirationStatus ExpirationStatus
        {
            get => Get<CertificateExpirationStatus>();
            set
            {
                // The value is stored first, so ExpirationStatusChanged switches on the new status
                // rather than the old one.
                Set(value);
                ExpirationStatusChanged();
            }
        }

        public string NumberOfDevicesInstalledOn
        {
            get
            {
                // Enumerates the deferred query on each read. Exactly 1 device selects the
                // singular resource, while 0 or 3 select the plural; the count is then inserted
                // using the current culture.
                var numberOfDevices = DevicesInstalledOn.Count();
                var formatString = numberOfDevices == 1 ? Properties.Resources.CertificateManagement_DeviceCount_Singular : Properties.Resources.CertificateManagement_DeviceCount_Plural;
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, formatString, numberOfDevices);
            }
        }

        /// <summary>
        /// Any status other than Ok, both AboutToExpire and Expired, counts as a warning.
        /// </summary>
        public bool HasExpirationWarning => ExpirationStatus != CertificateExpirationStatus.Ok;

        public ImageSource ExpirationDateIcon
        {
            get => Get<ImageSource>();
            private set => Set(value);
        }

        public string ExpirationWarningMessage
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Returns the five text columns followed by one MAC address per installed device, so a
        /// certificate on two devices yields seven entries.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            var filterableObjects = new List<object>();
            filterableObjects.AddRange(new object[]
            {
                IssuedBy,
                IssuedTo,
                IssueDate,
                ExpirationDate,
                NumberOfDevicesInstalledOn
            });
            filterableObjects.AddRange(DevicesInstalledOn.Select(device => device.MacAddress).ToArray());

            return filterableObjects.ToArray();
        }

        private void ExpirationStatusChanged()
        {
            // AboutToExpire and Expired each get their own icon and tooltip. Ok, and any other
            // value, clears the icon to null and the message to empty.
            switch (ExpirationStatus)
            {
                case CertificateExpirationStatus.AboutToExpire:
                    ExpirationDateIcon = ThemeImageConstants.Warning;
                    ExpirationWarningMessage = Properties.Resources.CertificateManagement_CertificateIsAboutToExpire_ToolTip;
                    return;
                case CertificateExpirationStatus.Expired:
                    ExpirationDateIcon = ThemeImageConstants.CertificateExpired;
                    ExpirationWarningMessage = Properties.Resources.CertificateManagement_CertificateExpired_ToolTip;
                    return;
                default:
                    ExpirationDateIcon = null;
                    ExpirationWarningMessage = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Example: "CN=Root CA" and "O=Example Org" joined by Environment.NewLine yield "Root CA".
        /// Without a non-blank CN it falls back to the O value, then to the localized Unspecified
        /// text. Matching uses Contains, so the first segment holding the marker anywhere is taken.
        /// </summary>
        public static string GetDisplayName(string subject)
        {
            var subjectStrings = SplitCertificateString(subject);
            var commonName = subjectStrings.FirstOrDefault(s => s.Contains("CN=")) ?.Replace("CN=", string.Empty).Trim();
            var organization = subjectStrings.FirstOrDefault(s => s.Contains("O=")) ?.Replace("O=", string.Empty).Trim();

            return !String.IsNullOrWhiteSpace(commonName)
                ? commonName
                : !String.IsNullOrWhiteSpace(organization)
                    ? organization
                    : Properties.Resources.CertificateManagement_Unspecified;
        }

        private static string[] SplitCertificateString(string subject)
        {
            string[] splitter = { Environment.NewLine };
            // Quotes are stripped before splitting, so quoted values come out without them, and
            // empty segments are dropped. Calling Replace on a null subject throws, so callers
            // must pass a string.
            return subject.Replace("\"", String.Empty).Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
