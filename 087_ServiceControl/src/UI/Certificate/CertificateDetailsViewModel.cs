/*
 * Holds one row of certificate details as a field label and its value, both bindable strings.
 */
namespace ServiceControl.UI.Certificate
{
    using Telvonex.UI.Mvvm;

    public class CertificateDetailsViewModel : ViewModelBase
    {
        public string Field
        {
            get => Get<string>("Field");
            set => Set(value, "Field");
        }

        public string Value
        {
            get => Get<string>("Value");
            set => Set(value, "Value");
        }
    }
}
