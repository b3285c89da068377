/*
 * Wraps one 802.1X certificate DTO as a bindable row with its id, a display subject and a checked
 * flag. Blank or whitespace subjects are shown as a localized "unspecified" text. Each assignment
 * to IsChecked stores the value and then raises IsCheckedChanged, so a listening owner can react
 * to row selection.
 */
using System;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Dot1XSettings
{
    public class CertificateViewModel : ViewModelBase
    {
        public CertificateViewModel(Dot1XCertificateDto dto)
        {
            var subject = string.IsNullOrWhiteSpace(dto.Subject)
                ? Resources.CertificateManagement_Unspecified
                : dto.Subject;

            CertificateId = dto.Id;
            IssuedTo = subject;

            IsChecked = IsChecked;
        }

        public int CertificateId
        {
            get { return Get<int>(nameof(CertificateId)); }
            set { Set(value, nameof(CertificateId)); }
        }

        public string IssuedTo
        {
            get { return Get<string>(nameof(IssuedTo)); }
            set { Set(value, nameof(IssuedTo)); }
        }

        public bool IsChecked
        {
            get { return Get<bool>(nameof(IsChecked)); }
            set
            {
                Set(value, nameof(IsChecked));
                // Raised after Set has stored the value, so a handler reading IsChecked sees the
                // new state.
                IsCheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> IsCheckedChanged;
    }
}
