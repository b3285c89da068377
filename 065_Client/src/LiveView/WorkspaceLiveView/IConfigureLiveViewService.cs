/*
 * Loads stream configuration models asynchronously from a server, with a WPF window as owner.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.Record.Data;

namespace Client.LiveView.WorkspaceLiveView
{
    internal interface IConfigureLiveViewService
    {
        Task<ObservableCollection<StreamConfigurationModel>> GetMediaProfilesForCachedCamerasAsync(Window owner, ServerId serverId);
        /// <summary>
        /// Unlike the cached-camera variant, this takes an explicit list of camera ids.
        /// </summary>
        Task<ObservableCollection<StreamConfigurationModel>> GetMediaProfilesAsync(Window owner, ServerId serverId, IList<int> cameraIds);
    }
}
