/*
 * Dialog view model for setting up VMD2 motion detection on a selected camera and server. It
 * carries the version and VMD2 configurations, connection point ids, the polygon fetch state, a
 * dirty flag, and commands to toggle exclude areas and remove points. Quality level and polygon
 * overlay visibility are read-only and meant for binding.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd2
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Common.Cameras.Data;
    using WindowsClientApi.Video.MotionDetection;
    using WindowsClientApi.Video.MotionDetection.Vmd2;
    using WindowsClientApi.Streaming.MediaStreaming;

    public interface IVmd2ConfigurationDialogViewModel : IDialogViewModelBase
    {
        ICommand ToggleExcludeAreaCommand { get; }

        ICommand RemovePointCommand { get; }

        CameraDO SelectedCamera { get; set; }

        QualityLevel QualityLevel { get; }

        IList<Guid> ConnectionPointIds { get; set; }

        bool IsFetchingPolygon { get; set; }

        ServerId SelectedServerId { get; set; }

        VmdVersionConfigurationDto VmdVersionConfiguration { get; set; }

        Vmd2ConfigurationDto Vmd2Configuration { get; set; }

        bool IsVideoShowable { get; set; }

        bool IsDirty { get; set; }

        Visibility PolygonOverlayControlVisibility { get; }
    }
}
