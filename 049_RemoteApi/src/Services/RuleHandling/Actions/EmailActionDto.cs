using System;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Mail;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for Email action
    /// </summary>
    [DataContract]
    public class EmailActionDto : ActionDto
    {
        #region Private fields

        [DataMember]
        private IList<RecipientDto> recipients;
        [DataMember]
        private string message;
        [DataMember]
        private string subject;
        [DataMember]
        private IList<int> snapshotList;
        [DataMember]
        private TimeSpan timeBetweenEmail;

        #endregion Private fields

        /// <summary>
        /// Send to receivers with action
        /// </summary>
        public IList<RecipientDto> Recipients { get { return recipients; } }

        /// <summary> The message content</summary>
        public string Message { get { return message; } set { message = value; } }

        /// <summary> Subject line of email </summary>
        public string Subject { get { return subject; } set { subject = value; } }

        /// <summary> Snapshots that should be taken </summary>
        public IList<int> SnapshotList { get { return snapshotList; } }

        /// <summary> Amount of time between sending emails </summary>
        public TimeSpan TimeBetweenEmail { get { return timeBetweenEmail; } set { timeBetweenEmail = value; } }

        /// <summary> True: the data of the trigger is attached to the email </summary>
        [DataMember]
        public bool DoAttachTriggerData { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="EmailActionDto"/>
        /// </summary>
        /// <param name="id">Id of the action. Null if not yet added to the database.</param>
        /// <param name="version">Version of the action. Null if not yet added to the database.</param>
        public EmailActionDto(int? id, int? version)
            : base(id, version, ActionType.Email)
        {
            // Both lists start out empty and have no setter, so callers fill them in place. This
            // constructor does not run on deserialization, so the lists then hold whatever the
            // sender sent.
            recipients = new List<RecipientDto>();
            snapshotList = new List<int>();
        }
    }
}
