#region

using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common.Mail;

#endregion

namespace WindowsClientApi.Common.AlarmHandling
{
    /// <summary>
    ///     Defines an alarm over the wire
    /// </summary>
    [DataContract]
    public class SystemAlarmNotificationDto : Dto
    {
        /// <summary>
        /// Recipients are stored as given, with no null or empty check. The flag does not depend on
        /// them, so true with an empty list is accepted.
        /// </summary>
        public SystemAlarmNotificationDto(IList<RecipientDto> recipients, bool sendEmailNotification)
        {
            this.recipients = recipients;
            this.sendEmailNotification = sendEmailNotification;
        }

        /// <summary>
        /// Also sets which system alarms are sent (device connection, Windows time service, disk full).
        /// </summary>
        public SystemAlarmNotificationDto(IList<RecipientDto> recipients, bool sendEmailNotification,
            bool isDeviceConnectionAlarmEnabled, bool isWindowsTimeServiceAlarmEnabled, bool isDiskFullAlarmEnabled)
            : this(recipients, sendEmailNotification)
        {
            IsDeviceConnectionAlarmEnabled = isDeviceConnectionAlarmEnabled;
            IsWindowsTimeServiceAlarmEnabled = isWindowsTimeServiceAlarmEnabled;
            IsDiskFullAlarmEnabled = isDiskFullAlarmEnabled;
        }

        #region Properties

        [DataMember]
        public bool IsDeviceConnectionAlarmEnabled { get; set; }

        [DataMember]
        public bool IsWindowsTimeServiceAlarmEnabled { get; set; }

        [DataMember]
        public bool IsDiskFullAlarmEnabled { get; set; }

        /// <summary>
        ///     Defines a list of recipients
        /// </summary>
        [DataMember]
        private IList<RecipientDto> recipients;

        /// <summary>
        ///     Setting this true instructs the server to put and email on the queue that also checks database email jobs.
        /// </summary>
        [DataMember]
        private bool sendEmailNotification;

        public IList<RecipientDto> Recipients
        {
            get { return recipients; }
            set { recipients = value; }
        }

        /// <summary>
        /// The wire name is sendEmailNotification, taken from the field.
        /// </summary>
        public bool SendEmailNotification
        {
            get { return sendEmailNotification; }
            set { sendEmailNotification = value; }
        }

        #endregion
    }
}
