namespace Client.Configuration.Cameras.Record.UI
{
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Common.UI.Controls.ServerSelection;

    /// <summary>
    /// The record manually dialog: the cameras of the selected server and the commands that start
    /// and stop their manual recording.
    /// </summary>
    public interface IRecordManuallyDialogViewModel : IWindowViewModelBase
    {
        IConcurrentObservableCollection<RecordManuallyCameraModel> Cameras { get; }

        System.Collections.ObjectModel.ObservableCollection<object> SelectedCameras { get; }

        IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        ICommand StartRecordingCommand { get; }

        ICommand StopRecordingCommand { get; }

        ICommand ToggleRecordingCommand { get; }

        ICommand ReloadListCommand { get; }

        bool CameraListLoading { get; }
    }
}
