/*
 * Dialog state for binding one button, given by ButtonId and its labels, to camera rows. The bind
 * command sets a row's IsBound and adds or removes the button to match. When the clicked row is
 * part of the selection, the same state is applied to every selected row. The arrange command
 * hands a camera's buttons to the arrange service and, unless the user cancels, replaces them with
 * the returned order. OK is always accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Rules.ArrangeButtons;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Dialogs
{
    // inside the namespace: the camera row of this dialog, not Triggers.CameraViewModel of the parent namespace
    using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
    internal class AddButtonToCamerasDialogViewModel : DialogViewModelBase, IAddButtonToCamerasDialogViewModel
    {
        private readonly IArrangeButtonService arrangeButtonService;

        public IConcurrentObservableCollection<CameraViewModel> Cameras { get; } = new ConcurrentObservableCollection<CameraViewModel>();

        /// <summary>
        /// Typed as object but read as CameraViewModel. BindCameras casts every item, so any other
        /// item type makes the cast fail.
        /// </summary>
        public IConcurrentObservableCollection<object> SelectedCameras { get; } = new ConcurrentObservableCollection<object>();

        public AddButtonToCamerasDialogViewModel(IArrangeButtonService arrangeButtonService)
        {
            this.arrangeButtonService = arrangeButtonService;
            this.BindCommand = new RelayCommand(BindCameras);
            this.ArrangeCommand = new RelayCommand(ArrangeForCamera);
        }

        public System.Windows.Input.ICommand BindCommand { get; }

        public System.Windows.Input.ICommand ArrangeCommand { get; }

        public ServerId SelectedServerId
        {
            get => Get<ServerId>();
            set => Set(value);
        }

        /// <summary>
        /// Column widths are read from the dialog settings each time the property is accessed.
        /// </summary>
        public static double ButtonBoundToCameraColumnWidth =>
            Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.ButtonBoundToView;

        public static double CameraNameAndArrangeLinkColumnWidth =>
            Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.CameraNameAndArrangeLink;

        public int? ButtonId
        {
            get => Get<int?>();
            set => Set(value);
        }

        public string ButtonLabel
        {
            get => Get<string>();
            set => Set(value);
        }

        public string? ButtonUntoggleLabel
        {
            get => Get<string?>();
            set => Set(value);
        }

        protected override bool OnOk()
        {
            Log.Info("ControlEvent - Clicked OK");
            return true;
        }

        private void BindCameras(object parameter)
        {
            // A direct cast: a null parameter gives null, and any other type throws.
            var camera = (CameraViewModel)parameter;
            var selectedCameras = this.SelectedCameras.Cast<CameraViewModel>().ToList();
            if (camera != null)
            {
                // The clicked row's current IsBound is applied again so that its button list
                // follows the flag. The same value is then spread to the selection when the
                // clicked row belongs to it.
                BindCamera(camera, camera.IsBound);
                if (selectedCameras.Contains(camera))
                {
                    selectedCameras.ForEach(c => BindCamera(c, camera.IsBound));
                }
            }
            else if (selectedCameras.Any())
            {
                // Without a clicked row, the selection is toggled as one: every selected row gets
                // the opposite of the first row's state. Example: first row bound, others mixed,
                // so all rows become unbound.
                bool isBound = !selectedCameras.First().IsBound;
                selectedCameras.ForEach(c => BindCamera(c, isBound));
            }
        }

        private void BindCamera(CameraViewModel camera, bool isBound)
        {
            camera.IsBound = isBound;
            // Built fresh from the dialog's current id and labels. AddOrReplaceButton therefore
            // updates the labels of an already present button with the same id in place.
            var button = new Button(this.ButtonId, this.ButtonLabel, this.ButtonUntoggleLabel);
            if (isBound)
            {
                camera.AddOrReplaceButton(button);
            }
            else
            {
                camera.RemoveButton(button);
            }
        }

        private void ArrangeForCamera(object parameter)
        {
            var camera = (CameraViewModel)parameter;
            var arrangeButton = new ArrangeButton(this.ButtonId, this.ButtonLabel, this.ButtonUntoggleLabel);
            // The camera's current buttons are converted into the arrange service's format. The
            // dialog itself is passed as the last argument.
            var result = this.arrangeButtonService.ArrangeForCamera(
                arrangeButton,
                ManualTriggerHelper.ConvertToArrangeButtons(camera.Buttons),
                camera.Name,
                this);

            // On cancel, the camera's buttons and bound state stay as they were.
            if (!result.WasCanceled)
            {
                camera.Buttons.Clear();
                camera.Buttons.AddRange(result.Buttons.Select(ManualTriggerHelper.ConvertToButton));
                // The bound flag is recomputed from whether the arranged list still contains this
                // dialog's button id.
                camera.IsBound = camera.Buttons.Any(b => b.ButtonId == this.ButtonId);
            }
        }
    }
}
