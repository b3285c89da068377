/*
 * Dialog view model for motion detection configuration of a selected camera. Its commands edit
 * exclude areas and polygon points. Its properties hold the area configuration, the Vmd4-specific
 * settings and filters, the video quality, and flags for fetching, video display and unsaved
 * state.
 */
using WindowsClientApi.Video.MotionDetection.AcapVmd;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.MotionDetection.AcapVmd.Private;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection.AcapVmd;

namespace Client.Configuration.Cameras.MotionDetection.AcapVmd
{
    public interface IVmdConfigurationDialogViewModel : IWindowViewModelBase
    {
        ICommand AddExcludeAreaCommand { get; }
        /// <summary>
        /// Removing an exclude area and removing a single polygon point are separate commands.
        /// </summary>
        ICommand RemoveExcludeAreaCommand { get; }

        ICommand RemovePointCommand { get; }

        ICommand OkCommand { get; }

        CameraModel SelectedCamera { get; set; }

        QualityLevel VideoQualityLevel { get; set; }

        bool IsFetchingPolygon { get; set; }

        VmdAreaConfigurationDto VmdAreaConfiguration { get; set; }

        Vmd4SpecificConfigurationDto Vmd4SpecificConfiguration { get; set; }

        FiltersModel Vmd4SpecificFiltersViewModel { get; }

        bool IsVideoShowable { get; set; }

        bool IsDirty { get; set; }

        /// <summary>
        /// The overlay visibility is exposed as a WPF Visibility value so the view can bind to it
        /// directly, and it has no setter.
        /// </summary>
        Visibility PolygonOverlayControlVisibility { get; }
    }
}
