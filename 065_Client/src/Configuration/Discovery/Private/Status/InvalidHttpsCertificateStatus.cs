using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private.Status
{
    /// <summary>
    /// Discovery status shown when a device's HTTPS certificate is invalid, offering a command to
    /// change the HTTPS configuration.
    /// </summary>
    public class InvalidHttpsCertificateStatus : ViewModelBase, IStatusViewModel
    {
        public InvalidHttpsCertificateStatus(ICommand setHttpsConfigurationCommand, string description)
        {
            SetHttpsConfigurationCommand = setHttpsConfigurationCommand;
            Description = description;
        }

        public string Description { get; private set; }

        public ICommand SetHttpsConfigurationCommand { get; private set; }
    }
}
