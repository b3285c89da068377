/*
 * Loads a server map image asynchronously as a WPF image source, taking a view model as owner.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public interface IImageProvider
    {
        Task<System.Windows.Media.ImageSource> GetMapAsync(IViewModelBase owner, ServerId serverId, MapImage mapImage);
    }
}
