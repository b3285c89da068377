namespace Client.Management.DeviceManagement.Replace
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Application.LogOn.Services;
    using Client.Common.Cache;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Snapshots;
    using Client.Common.Telemetering;
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Properties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// What callers use of <see cref="ReplaceCameraViewSelectionViewModel"/>.
    /// </summary>
    internal interface IReplaceCameraViewSelectionViewModel : IWizardPage<ReplaceWizardState>
    {
        bool IsDuplication { get; set; }

        ReplaceCameraViewOptionViewModel FirstCameraView { get; set; }

        ConcurrentObservableCollection<ReplaceCameraViewOptionViewModel> CameraViewsToReplace { get; set; }
    }
}
