/*
 * Edits a mobile app notification action: the message text and an optional associated camera. The
 * constructors turn camera association on only when the camera cache holds cameras. The
 * two-argument constructor also requires an existing camera ID and stores the message. On load,
 * the accessible cameras of the dialog's server are listed, and the existing camera or the first
 * one is selected. OK writes the message and camera ID into Action, which must be a
 * MobileAppNotificationActionModel. OK is enabled only while the message is non-empty.
 */
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using ServiceLocator = Telvonex.ClientCommunication.Prism.ServiceLocator;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public partial class MobileAppNotificationDialog
    {
        private static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(string), typeof(MobileAppNotificationDialog));
        private static readonly DependencyProperty CameraListProperty = DependencyProperty.Register("Cameras", typeof(ListCollectionView), typeof(MobileAppNotificationDialog));
        private static readonly DependencyProperty ShouldAssociateCameraProperty = DependencyProperty.Register("ShouldAssociateCamera", typeof(bool), typeof(MobileAppNotificationDialog));
        private static readonly DependencyProperty SelectedCameraProperty = DependencyProperty.Register("SelectedCamera", typeof(CameraModel), typeof(MobileAppNotificationDialog));
        private readonly ICameraCacheService cameraCacheService;
        /// <summary>
        /// When this is set, the Loaded handler looks the camera up by this ID instead of taking
        /// the first camera in the list.
        /// </summary>
        private readonly int? existingAssociatedCameraId;

        public MobileAppNotificationDialog(string existingMessage, int? associatedCameraId)
        {
            cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            // Any() checks the whole cache, including cameras on other servers, so association can
            // be on even when this server lists no cameras.
            ShouldAssociateCamera = cameraCacheService.CameraList.Any() && associatedCameraId.HasValue;
            Message = existingMessage;
            existingAssociatedCameraId = associatedCameraId;
            InitializeComponent();
        }

        public MobileAppNotificationDialog()
        {
            cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            ShouldAssociateCamera = cameraCacheService.CameraList.Any();
            InitializeComponent();
        }

        /// <inheritdoc />
        public override ActionModel Action { get; set; }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public ListCollectionView Cameras
        {
            get => (ListCollectionView)GetValue(CameraListProperty);
            set => SetValue(CameraListProperty, value);
        }

        public CameraModel SelectedCamera
        {
            get => (CameraModel)GetValue(SelectedCameraProperty);
            set => SetValue(SelectedCameraProperty, value);
        }

        public bool ShouldAssociateCamera
        {
            get => (bool)GetValue(ShouldAssociateCameraProperty);
            set => SetValue(ShouldAssociateCameraProperty, value);
        }

        private void ActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            var cameras = cameraCacheService.CameraList
                .Where(c => c.ServerId == ServerId)
                .Where(c => c.UserPrivileges.HasAccess)
                .ToList();
            Cameras = new(cameras);

            // The existing camera is looked up in the full cache, so it may not appear in the
            // filtered list. Without an existing ID, the first listed camera is selected, or null
            // if there is none.
            SelectedCamera = existingAssociatedCameraId.HasValue
                ? cameraCacheService.FindCamera(new CameraId(existingAssociatedCameraId, ServerId))
                : cameras.FirstOrDefault();
        }

        private void ExecuteOkButton(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");

            // The OK command cannot run with a null or empty message because of
            // CommandBinding_OnCanExecute.
            Asserter.Requires(Message != null);

            // The cast throws InvalidCastException if Action holds any other action type.
            var smsAction = (MobileAppNotificationActionModel)Action;
            smsAction.NotificationMessage = Message;
            // The ID is null when association is off or no camera is selected.
            smsAction.AssociatedCameraId = ShouldAssociateCamera ? SelectedCamera?.Id : null;
            DialogResult = true;
        }

        private void CommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null or empty message disables the OK command.
            e.CanExecute = !string.IsNullOrEmpty(Message);
        }
    }
}
