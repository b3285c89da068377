namespace Client.LiveView.OnScreenControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common.Cache;
    using Client.Configuration.Server.UserPermission;
    using Client.LiveView.OnScreenControl.UI;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.MapItems;
    using Client.LiveView.Views.UI;
    using Client.Management.Common.Devices;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Services.OnScreenControl;

    /// <summary>
    /// What callers use of <see cref="OldOnScreenControlService"/>.
    /// </summary>
    public interface IOldOnScreenControlService
    {
        event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;

        event EventHandler<EventArgs> MenuItemsUpdated;

        IList<MenuItemViewModelBase> GetMenuItems();

        void SetCameraViewModel(CameraViewFrameViewModel newCameraViewFrameViewModel);

        void SetMapItemViewModel(MapViewFrameViewModel mapViewModel, MapItemViewModelBase mapItemViewModel);

        void UnsetDevice();
    }
}
