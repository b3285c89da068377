/*
 * Resolves a server map image to a cached image path asynchronously, with a view model as owner.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using System.Threading.Tasks;

namespace Client.LiveView.Views.Process
{
    public interface IViewMapImageCache
    {
        Task<string> CachedImagePathAsync(IViewModelBase owner, ServerId serverId, MapImage mapImage);
    }
}
