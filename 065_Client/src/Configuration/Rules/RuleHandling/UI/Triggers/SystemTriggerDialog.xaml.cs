/*
 * Edits a system trigger (disk full, lost connection, no contact with disk, recording error)
 * through dependency properties bound from XAML rather than a view model. Window_Loaded points
 * SystemTrigger at the same object as Trigger, lists the cached cameras of ServerId, and rebuilds
 * SelectedCameras from the stored camera ids. ButtonSelect_Click replaces SelectedCameras through
 * a SelectCamerasDialog. CanExecuteOKCommand decides when OK is enabled. ExecuteOKCommand writes
 * camera ids back when lost connection is chosen and closes with DialogResult true. Trigger and
 * ServerId must be set before the window loads.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.RenderWindow;
using Client.Common.UI.Dialogs;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    /// <summary>
    /// Interaction logic for SystemTriggerDialog.xaml
    /// </summary>
    public partial class SystemTriggerDialog : ChromeWindow, ITriggerDialog
    {
        /// <summary>
        /// Resolved through the service locator in the constructor, so the cache is available to
        /// every handler.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;

        public SystemTriggerDialog()
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            this.InitializeComponent();
        }

        /// <summary>
        /// A plain CLR property, so bindings do not see later changes; it must be set before
        /// Loaded, which filters cameras by it.
        /// </summary>
        public ServerId ServerId { get; set; }

        public ListCollectionView Cameras
        {
            get { return (ListCollectionView)this.GetValue(CameraListProperty); }
            set { this.SetValue(CameraListProperty, value); }
        }

        public ObservableCollection<MinimalCameraViewModel> SelectedCameras
        {
            get { return (ObservableCollection<MinimalCameraViewModel>)this.GetValue(SelectedCamerasProperty); }
            // Replaced as a whole on load and after a confirmed selection dialog, never merged.
            private set { this.SetValue(SelectedCamerasProperty, value); }
        }

        public TriggerModel Trigger
        {
            // TriggerProperty is registered as SystemTriggerModel, so assigning another
            // TriggerModel subtype fails in SetValue.
            get { return (SystemTriggerModel)this.GetValue(TriggerProperty); }
            set { this.SetValue(TriggerProperty, value); }
        }

        public SystemTriggerModel SystemTrigger
        {
            get { return (SystemTriggerModel)this.GetValue(SystemTriggerProperty); }
            set { this.SetValue(SystemTriggerProperty, value); }
        }

        /// <summary>
        /// Overwritten for each stored id in Window_Loaded, so afterwards it holds the last one
        /// looked up.
        /// </summary>
        public CameraModel SelectedCamera
        {
            get { return (CameraModel)this.GetValue(SelectedCameraProperty); }
            set { this.SetValue(SelectedCameraProperty, value); }
        }

        public bool CanAccessRecordings
        {
            get { return (bool)this.GetValue(CanAccessRecordingsProperty); }
            set { this.SetValue(CanAccessRecordingsProperty, value); }
        }

        /// <summary>
        /// The registered name "Cameras" matches the Cameras property, even though the field is
        /// named CameraListProperty.
        /// </summary>
        public static readonly DependencyProperty CameraListProperty =
         DependencyProperty.Register("Cameras", typeof(ListCollectionView), typeof(SystemTriggerDialog));
        public static readonly DependencyProperty SelectedCamerasProperty =
            DependencyProperty.Register("SelectedCameras", typeof(ObservableCollection<MinimalCameraViewModel>), typeof(SystemTriggerDialog));
        public static readonly DependencyProperty TriggerProperty =
           DependencyProperty.Register("Trigger", typeof(SystemTriggerModel), typeof(SystemTriggerDialog));

        public static readonly DependencyProperty SystemTriggerProperty =
       DependencyProperty.Register("SystemTrigger", typeof(SystemTriggerModel), typeof(SystemTriggerDialog));

        public static readonly DependencyProperty SelectedCameraProperty =
          DependencyProperty.Register("SelectedCamera", typeof(CameraModel), typeof(SystemTriggerDialog));

        public static readonly DependencyProperty CanAccessRecordingsProperty =
                  DependencyProperty.Register("CanAccessRecordings", typeof(bool), typeof(SystemTriggerDialog));

        private void ExecuteOKCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute OK");
            if (this.SystemTrigger.OnLostConnection)
            {
                // With no cameras selected, the stored ids are cleared; both branches below clear
                // them again before refilling.
                if (this.SelectedCameras.Count <= 0)
                {
                    this.SelectedCameras.Clear();
                    ((SystemTriggerModel)this.Trigger).CameraIds.Clear();
                }

                // "All cameras" stores every cached camera of this server, including virtual ones,
                // which the selection dialog leaves out.
                if (this.RadioButtonAllCameras.IsChecked.GetValueOrDefault())
                {
                    ((SystemTriggerModel)this.Trigger).CameraIds.Clear();
                    foreach (CameraModel camera in this.cameraCacheService.CameraList.Where(c => c.ServerId == this.ServerId))
                    {
                        ((SystemTriggerModel)this.Trigger).CameraIds.Add(camera.Id);
                    }

                    this.SystemTrigger.OnSelectedAllCameras = true;
                }
                else
                {
                    ((SystemTriggerModel)this.Trigger).CameraIds.Clear();
                    // Otherwise only the ids of the explicitly chosen cameras are kept, and the
                    // all-cameras flag is cleared.
                    foreach (MinimalCameraViewModel camera in this.SelectedCameras)
                    {
                        ((SystemTriggerModel)this.Trigger).CameraIds.Add(camera.Id);
                    }

                    this.SystemTrigger.OnSelectedAllCameras = false;
                }
            }

            // Both properties already refer to the instance set in Window_Loaded, so the edits
            // above have been made on Trigger itself.
            this.Trigger = this.SystemTrigger;
            // Setting DialogResult closes the modal window and reports success to ShowDialog.
            this.DialogResult = true;
        }

        private void CanExecuteOKCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // SystemTrigger is null until Window_Loaded runs, so OK stays disabled before then.
            if (this.SystemTrigger == null)
            {
                e.CanExecute = false;
            }
            else if (!this.SystemTrigger.OnDiskFull && !this.SystemTrigger.OnLostConnection && !this.SystemTrigger.OnNoContactWithDisk && !this.SystemTrigger.OnRecordingError)
            {
                // At least one of the four conditions must be chosen.
                e.CanExecute = false;
            }
            else if (this.SelectedCameras.Count == 0 && (!this.RadioButtonAllCameras.IsChecked.Value && this.SystemTrigger.OnLostConnection))
            {
                // Lost connection with "Selected cameras" chosen and an empty selection would save
                // an empty camera list, so OK stays disabled.
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }

            // Marking the event handled stops it from routing further up the element tree.
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Created first because CanExecuteOKCommand reads its Count.
            this.SelectedCameras = new ObservableCollection<MinimalCameraViewModel>();
            WindowHelper.SetupResizing(this);
            // SystemTrigger and Trigger now share one instance.
            this.SystemTrigger = (SystemTriggerModel)this.Trigger;
            this.Cameras = new ListCollectionView(this.cameraCacheService.CameraList.Where(c => c.ServerId == this.ServerId).ToList());

            if (this.Trigger != null && this.SystemTrigger.CameraIds.Count > 0)
            {
                foreach (int? camId in this.SystemTrigger.CameraIds)
                {
                    // Each stored id is a nullable int that is paired with ServerId to look the
                    // camera up in the cache.
                    CameraId id = new CameraId(camId, this.ServerId);
                    this.SelectedCamera = this.cameraCacheService.FindCamera(id);
                    this.SelectedCameras.Add(Client.Common.Cameras.Data.DtoDOConverter.ConvertToMinimalCameraViewModel(this.SelectedCamera));
                }
            }

            // The stored flag restores the radio button choice: true unchecks "Selected", false
            // checks it.
            if (this.SystemTrigger.OnSelectedAllCameras)
            {
                this.RadioButtonSelected.IsChecked = false;
            }
            else
            {
                this.RadioButtonSelected.IsChecked = true;
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - select cameras clicked");
            SelectCamerasDialog selectCameraDialog = new SelectCamerasDialog() { Owner = this };
            // Offers only the non-virtual cameras of this server, together with the current
            // selection.
            selectCameraDialog.PopulateList(this.cameraCacheService.CameraList.Where(c => c.ServerId == this.ServerId && !c.IsVirtualCamera).ToList(), this.SelectedCameras);

            if (selectCameraDialog.ShowDialog().GetValueOrDefault())
            {
                // Cancelling keeps the previous selection unchanged.
                this.SelectedCameras = selectCameraDialog.GetSelectedCameras();
            }
        }
    }
}
