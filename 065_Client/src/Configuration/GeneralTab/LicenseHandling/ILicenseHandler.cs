/*
 * Contract for asynchronously showing a license dialog for one server, given an owning view model.
 */
using System.Threading.Tasks;

namespace Client.Configuration.GeneralTab.LicenseHandling {
    public interface ILicenseHandler {
        Task DisplayLicenseDialogAsync( Telvonex.UI.Mvvm.IViewModelBase owner, Telvonex.ClientCommunication.Servers.ServerId serverId );
    }
}
