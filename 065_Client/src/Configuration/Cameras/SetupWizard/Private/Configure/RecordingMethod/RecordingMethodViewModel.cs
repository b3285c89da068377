/*
 * Backs one recording-type column that cameras can be dropped onto. The drop command receives a
 * two-item list made of the sender and the selected items. Executing it raises RecordingTypeChange
 * with this column's RecordingType and those items as cameras, and the event's handler does the
 * actual move. A drop onto the Motion column is allowed only when the selection holds some camera
 * not already on Motion and some camera whose ApiMode isn't Focal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.RecordingMethod
{
    internal class RecordingMethodViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with the drop's sender as its sender, not this view model.
        /// </summary>
        public event EventHandler<RecordingTypeChangedEventArgs> RecordingTypeChange;

        public RecordingMethodViewModel(RecordingType recordingType)
        {
            RecordingType = recordingType;
            Cameras = new ObservableCollection<IConfigureDiscoveredCamera>();
            SelectedCameras = new ObservableCollection<object>();
            ItemsDroppedCommand = new RelayCommand(ChangeRecordingType, CanChangeRecordingType);
        }

        public RecordingType RecordingType { get; }

        public ObservableCollection<IConfigureDiscoveredCamera> Cameras
        {
            get => Get<ObservableCollection<IConfigureDiscoveredCamera>>();
            set => Set(value);
        }

        public ObservableCollection<object> SelectedCameras
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }
        
        public int Column
        {
            get => Get<int>();
            set => Set(value);
        }

        public int Row
        {
            get => Get<int>();
            set => Set(value);
        }

        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }
        
        public string SearchFilter
        {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand ItemsDroppedCommand { get; set; }

        private void ChangeRecordingType(object data)
        {
            // Expects the list [sender, selected items]; the Parameter checks require exactly that
            // shape.
            var args = data as List<object>;
            Parameter.RequiresNotNull(args);
            Parameter.Requires(args.Count == 2);

            var sender = args[0];
            // This is null when the second item isn't an IList, and the event is then raised with
            // that null.
            var cameras = ConvertSelectedCameras(args[1]);
            RecordingTypeChange?.Invoke(sender,new RecordingTypeChangedEventArgs(RecordingType,cameras));
        }

        private bool CanChangeRecordingType(object data)
        {
            var args = data as List<object>;
            Parameter.RequiresNotNull(args);
            Parameter.Requires(args.Count == 2);

            // Columns other than Motion accept any drop.
            if (RecordingType != RecordingType.Motion)
            {
                return true;
            }

            return CanChangeToMotion(args[1]);
        }

        private static bool CanChangeToMotion(object args)
        {
            var cameras = ConvertSelectedCameras(args);

            // An empty selection also returns false, since All is true when there are no items.
            // The two checks are separate: for example, one Focal camera on Continuous plus one
            // non-Focal camera on Motion passes, because not all are on Motion and not all are
            // Focal.
            if (cameras == null || cameras.All((c) => c.SelectedRecordingType == RecordingType.Motion) || cameras.All((c => c.Camera.ApiMode == Telvonex.Net.ApiMode.Focal)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a materialized list, so an item that isn't a camera fails the cast at once. A
        /// non-list argument gives null.
        /// </summary>
        private static IEnumerable<IConfigureDiscoveredCamera> ConvertSelectedCameras(object arg)
        {
            var selectedCameras = arg as IList;
            return !(arg is IList) ? null : selectedCameras.Cast<IConfigureDiscoveredCamera>().ToList();
        }
    }
}
