/*
 * Lets the user pick the camera that a tampering trigger watches, and stores its camera and device
 * ids in the bound trigger model. Setting CameraTriggerCapabilities rebuilds the camera list from
 * only those cameras able to trigger on tampering. On load, the camera already stored in the
 * trigger is preselected, or else the first camera. CameraTriggerCapabilities must be set before
 * the window loads, since Window_Loaded reads the camera count. Trigger must be a
 * TamperingTriggerModel for the casts in both handlers.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Components.Controls;
    using Client.Common.OS;
    using Client.Common.RenderWindow;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Rules.RuleHandling.Data.Triggers;
    using Client.Properties;
    using WindowsClientApi.Services.RuleHandling;

    public partial class TamperingTriggerDialog : ChromeWindow, ITriggerDialog
    {
        public static readonly DependencyProperty SelectedCameraProperty = DependencyProperty.Register("SelectedCamera", typeof(CameraViewModel), typeof(TamperingTriggerDialog));
        public static readonly DependencyProperty CamerasProperty = DependencyProperty.Register("Cameras", typeof(ObservableCollection<CameraViewModel>), typeof(TamperingTriggerDialog));
        public static readonly DependencyProperty TriggerProperty = DependencyProperty.Register("Trigger", typeof(TriggerModel), typeof(TamperingTriggerDialog));
        /// <summary>
        /// Rejects a null selection on OK, using the invalid-camera message from the resources.
        /// </summary>
        private readonly NotNullValidationRule validationRule;
        private IEnumerable<CameraTriggerCapabilitiesDto> cameraTriggerCapabilities;

        public TamperingTriggerDialog()
        {
            InitializeComponent();
            this.validationRule = new NotNullValidationRule { Message = Properties.Resources.InvalidCamera };
        }

        public Telvonex.ClientCommunication.Servers.ServerId ServerId { get; set; }

        public CameraViewModel SelectedCamera
        {
            get { return (CameraViewModel)GetValue(SelectedCameraProperty); }
            set { SetValue(SelectedCameraProperty, value); }
        }

        public ObservableCollection<CameraViewModel> Cameras
        {
            get { return (ObservableCollection<CameraViewModel>)GetValue(CamerasProperty); }
            set { SetValue(CamerasProperty, value); }
        }

        public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities
        {
            get { return this.cameraTriggerCapabilities; }
            set
            {
                this.cameraTriggerCapabilities = value;
                // The whole collection is replaced rather than updated, and the
                // ObservableCollection constructor runs the filtering query at once.
                this.Cameras = new ObservableCollection<CameraViewModel>(CreateViewModels(value));
            }
        }

        public TriggerModel Trigger
        {
            get { return (TriggerModel)GetValue(TriggerProperty); }
            set { SetValue(TriggerProperty, value); }
        }

        private static IEnumerable<CameraViewModel> CreateViewModels(IEnumerable<CameraTriggerCapabilitiesDto> capabilities)
        {
            return from capability in capabilities
                   where capability.CanTriggerOnTampering
                   select new CameraViewModel(capability);
        }

        /// <summary>
        /// Checks the camera list control's selected item, not SelectedCamera; if the check fails,
        /// the dialog simply stays open.
        /// </summary>
        private void Ok_Clicked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - OK Clicked");
            if (!this.validationRule.Validate(this.cameras.SelectedItem, System.Globalization.CultureInfo.CurrentUICulture).IsValid)
            {
                return;
            }

            ((TamperingTriggerModel)this.Trigger).Camera = this.SelectedCamera.CameraId;
            ((TamperingTriggerModel)this.Trigger).Device = this.SelectedCamera.DeviceId;

            this.DialogResult = true;
        }

        /// <summary>
        /// Opens the link's URI through ShellProcess.Start, passing this window and resource texts
        /// for an error message and title.
        /// </summary>
        private void RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Just open it with the default Windows web browser
            Log.Info("Start the default web browser");
            ShellProcess.Start(e.Uri.ToString(), this, Properties.Resources.TamperingTrigger_WebPageError, Properties.Resources.TamperingTrigger_WebPageErrorTitle);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the stored camera by comparing each view model's CameraId value with the
            // trigger's camera. No match leaves SelectedCamera null, so the fallback below
            // applies.
            if (this.Trigger != null)
            {
                if (((TamperingTriggerModel)this.Trigger).Camera != null && this.Cameras.Count > 0)
                {
                    this.SelectedCamera = this.Cameras.Where(cameraViewModel => cameraViewModel.CameraId.Value ==
                     ((TamperingTriggerModel)this.Trigger).Camera).FirstOrDefault();
                }
            }

            // With an empty camera list, no camera is selected.
            if (this.SelectedCamera == null && this.Cameras.Count > 0)
            {
                this.SelectedCamera = this.Cameras.First();
            }
        }

        private void Cameras_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
    }
}
