/*
 * Backs one polygon overlay for smart search: it holds a SmartSearchConfiguration and feeds its
 * detection area into the polygon overlay view model. Setting the camera id loads that camera's
 * saved polygon. While the view is loaded, each polygon edit is copied back into the configuration
 * and saved through the user settings helper. Overlay visibility follows the configuration's
 * enabled flag.
 */
using System.Linq;
using System.Windows;

using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.PolygonOverlay;
using Telvonex.UI.Mvvm;

using Client.Recording.Settings;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class SmartSearchOverlayControlViewModel : ViewModelBase, ISmartSearchOverlayControlViewModel
    {
        private readonly ISmartSearchUserSettingsHelper smartSearchUserSettingsHelper;

        public SmartSearchOverlayControlViewModel(IPolygonOverlayControlViewModel polygonOverlayControlViewModel, ISmartSearchUserSettingsHelper smartSearchUserSettingsHelper)
        {
            this.PolygonOverlayControlViewModel = polygonOverlayControlViewModel;
            this.smartSearchUserSettingsHelper = smartSearchUserSettingsHelper;
            // Holds the camera id, server id, enabled flag and detection area that the properties
            // below read and write.
            this.SmartSearchConfiguration = new SmartSearchConfiguration();

            // Goes through the CameraId setter, so construction already loads the saved polygon
            // for camera 0.
            this.CameraId = 0;
            this.PolygonOverlayControlViewModel.NumberOfExcludedAreas = 0;
        }

        public bool IsSmartSearchEnabled
        {
            get
            {
                return this.SmartSearchConfiguration.IsEnabled;
            }

            set
            {
                // Only OverlayVisibility is notified, because it is derived from this flag.
                this.SmartSearchConfiguration.IsEnabled = value;
                this.OnPropertiesChanged(() => this.OverlayVisibility);
            }
        }

        public int CameraId
        {
            get
            {
                return this.SmartSearchConfiguration.CameraId;
            }

            set
            {
                this.SmartSearchConfiguration.CameraId = value;
                // Every camera change reloads the polygon from that camera's saved settings.
                this.LoadPolygonUserSetting(value);
            }
        }

        public ServerId ServerId
        {
            get
            {
                return this.SmartSearchConfiguration.ServerId;
            }

            set
            {
                this.SmartSearchConfiguration.ServerId = value;
            }
        }

        public Visibility OverlayVisibility
        {
            get
            {
                return this.IsSmartSearchEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public IPolygonOverlayControlViewModel PolygonOverlayControlViewModel { get; set; }

        public SmartSearchConfiguration SmartSearchConfiguration { get; private set; }

        public void RemoveSelectedPoint()
        {
            this.PolygonOverlayControlViewModel.RemoveSelectedPointCommand.Execute(null);
        }

        public void ReloadPolygonUserSetting()
        {
            this.LoadPolygonUserSetting(this.CameraId);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Polygon edits are saved only between OnLoaded and OnUnloaded.
            this.PolygonOverlayControlViewModel.PolygonChanged += this.UpdatePolygon;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.PolygonOverlayControlViewModel.PolygonChanged -= this.UpdatePolygon;
        }

        public void LoadPolygonUserSetting(int cameraId)
        {
            var parameters = this.smartSearchUserSettingsHelper.GetParameters(cameraId);
            // Without a saved, non-empty polygon, the previous DetectionArea is kept, which may be
            // the default or the last camera's area.
            if (parameters != null 
                && parameters.Polygon != null 
                && parameters.Polygon.Any())
            {
                this.SmartSearchConfiguration.DetectionArea = parameters.Polygon;
            }

            // The exclusion list is always passed empty, matching the zero excluded areas set in
            // the constructor.
            this.PolygonOverlayControlViewModel.InitializePolygons(SmartSearchConfiguration.DetectionArea, new System.Collections.Generic.List<System.Collections.Generic.List<Point>>());
        }

        private void UpdatePolygon(object sender, System.EventArgs e)
        {
            // Stores the current include polygon and persists the whole configuration, including
            // camera and server ids.
            this.SmartSearchConfiguration.DetectionArea = this.PolygonOverlayControlViewModel.IncludePolygon;
            this.smartSearchUserSettingsHelper.SetParameters(this.SmartSearchConfiguration);
        }
    }
}
