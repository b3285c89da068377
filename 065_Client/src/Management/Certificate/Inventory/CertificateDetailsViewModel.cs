/*
 * One name/value pair from a certificate's details, shown as a row in the details dialog. Both
 * values are set once in the constructor because the setters are private.
 */
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Inventory
{
    public class CertificateDetailsViewModel : ViewModelBase
    {
        public CertificateDetailsViewModel(string field, string value)
        {
            Field = field;
            Value = value;
        }

        public string Field
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string Value
        {
            get => Get<string>();
            private set => Set(value);
        }
    }
}
