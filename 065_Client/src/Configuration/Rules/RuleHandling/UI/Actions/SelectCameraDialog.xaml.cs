/*
 * A modal window lists the cameras of the server selected when the window opens, and filters them
 * by free text as the user types. On OK it stores the highlighted camera in SelectedCamera and
 * sets DialogResult to true, so the caller reads SelectedCamera after ShowDialog returns true.
 */
using Client.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Interaction logic for SelectCameraDialog.xaml
    /// </summary>
    public partial class SelectCameraDialog : Window
    {
        public static readonly DependencyProperty SelectCameraCollectionViewProperty =
            DependencyProperty.Register("SelectCameraCollectionView", typeof(CollectionView), typeof(SelectCameraDialog));

        /// <summary>
        /// The field is named CameraInfoProperty, but it registers the SelectedCamera property.
        /// </summary>
        public static readonly DependencyProperty CameraInfoProperty =
                DependencyProperty.Register("SelectedCamera", typeof(CameraDO), typeof(SelectCameraDialog));

        private readonly IServerSelectionService serverSelectionService;
        public SelectCameraDialog()
        {
            InitializeComponent();

            serverSelectionService = ServiceLocator.Get<IServerSelectionService>();

            ICacheService cacheService = ServiceLocator.Get<ICacheService>();
            // The server is read only here, so a later change of the selected server does not
            // reach an open dialog.
            ServerId serverId = serverSelectionService.SelectedServerId;
            ICameraCache cameraCache = cacheService.GetCache<ICameraCache>(serverId);

            // A ListCollectionView wraps the cache list, so filtering hides rows in the view
            // without changing the cache list itself.
            this.SelectCameraCollectionView = new ListCollectionView(cameraCache.List);
        }

        public CollectionView SelectCameraCollectionView
        {
            get
            {
                return (CollectionView)GetValue(SelectCameraCollectionViewProperty);
            }
            set
            {
                SetValue(SelectCameraCollectionViewProperty, value);
            }
        }

        public CameraDO SelectedCamera
        {
            get
            {
                return (CameraDO)GetValue(CameraInfoProperty);
            }
            set
            {
                SetValue(CameraInfoProperty, value);
            }
        }

        /// <summary>
        /// Each text change replaces the whole filter with one that captures the new text. Setting
        /// Filter refreshes the view, and any item that is not a CameraDO is hidden.
        /// </summary>
        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            SelectCameraCollectionView.Filter = o =>
            {
                CameraDO camera = o as CameraDO;

                if (camera != null)
                {
                    return SearchControl.FreeTextSearch(e.Text, camera.Name);
                }

                Log.Debug("Record is not of type CameraInfoDO");
                return false;
            };
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");

            // If no row is selected, SelectedItem is null and SelectedCamera becomes null, but
            // DialogResult is still set to true, so callers must check for null.
            SelectedCamera = (CameraDO)listViewCameras.SelectedItem;
            this.DialogResult = true;
        }
    }
}
