/*
 * Holds a registration status and an organization name, both stored and read through the base
 * class's Get and Set helpers.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
    public class ConnectionStatusControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Nullable, so the status can be left unset.
        /// </summary>
        public RegistrationStatus? RegistrationStatus
        {
            get => Get<RegistrationStatus?>();
            set => Set(value);
        }

        public string OrganizationName 
        { 
            get => Get<string>(); 
            set => Set(value); 
        }
    }
}
