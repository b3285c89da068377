/*
 * Holds the message of a rule action that sends a mobile app notification, optionally tied to a
 * camera whose name is looked up in the camera cache for the description. Clone and Copy pass the
 * message and camera id to a new instance, Clone keeping Id and Version and Copy clearing them.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class MobileAppNotificationActionModel : ActionModel
    {
        private readonly ICameraCacheService cameraCacheService;

        public MobileAppNotificationActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.MobileAppNotification)
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
        }

        public override string Description
        {
            get
            {
                // A camera id whose camera is found gives a text naming both the message and the
                // camera. A camera that is not found is logged and falls through to the
                // message-only text, which is also used when there is no camera id.
                if (AssociatedCameraId.HasValue)
                {
                    var camera = this.cameraCacheService.FindCamera(new CameraId(AssociatedCameraId, ServerId));

                    if (camera != null)
                    {
                        return string.Format(CultureInfo.CurrentCulture,
                            Regex.Unescape(Client.Properties.Resources.MobileAppNotificationAction_Description_WithGoToCamera),
                            NotificationMessage, camera.Name);
                    }

                    Log.Error("Failed to get camera by ID.");
                }

                return string.Format(CultureInfo.CurrentCulture, global::Client.Properties.Resources.MobileAppNotificationAction_Description,
                    NotificationMessage);
            }
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public string NotificationMessage { get; set; }

        public int? AssociatedCameraId { get; set; }

        public override object Clone()
        {
            return new MobileAppNotificationActionModel(Id, Version, ServerId) { NotificationMessage = NotificationMessage, AssociatedCameraId = AssociatedCameraId };
        }

        public override object Copy()
        {
            return new MobileAppNotificationActionModel(null, null, ServerId) { NotificationMessage = NotificationMessage, AssociatedCameraId = AssociatedCameraId };
        }
    }
}
