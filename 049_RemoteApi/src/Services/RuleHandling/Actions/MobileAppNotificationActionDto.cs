using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the action that sends a notification to the mobile app.
    /// </summary>
    [DataContract]
    public class MobileAppNotificationActionDto : ActionDto
    {
        [DataMember]
        public string NotificationMessage { get; set; }

        [DataMember]
        public int? AssociatedCameraId { get; set; }

        public MobileAppNotificationActionDto(int? id, int? version, string notificationMessage, int? associatedCameraId)
            : base(id, version, ActionType.MobileAppNotification)
        {
            NotificationMessage = notificationMessage;
            AssociatedCameraId = associatedCameraId;
        }
    }
}
