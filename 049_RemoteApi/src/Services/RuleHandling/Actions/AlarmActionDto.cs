using System.Runtime.Serialization;
using WindowsClientApi.Common.AlarmHandling;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for Alarm action
    /// </summary>
    [DataContract]
    public class AlarmActionDto : ActionDto
    {
        #region Private fields

        /// <summary>
        /// Title and description are sent through these fields. The procedure goes through its
        /// public property instead, so the backing field on the next line carries no DataMember of
        /// its own.
        /// </summary>
        [DataMember]
        private string title;
        [DataMember]
        private string description;
        private AlarmProcedureDto alarmProcedure;

        #endregion Private fields

        /// <summary>
        /// Title of the alarm
        /// </summary>
        public string Title { get { return title; } set { title = value; } }

        /// <summary>
        /// Message the alarm should contain
        /// </summary>
        public string Description { get { return description; } set { description = value; } }

        /// <summary>
        /// The procedure to follow when this alarm is triggered
        /// </summary>
        [DataMember]
        public AlarmProcedureDto AlarmProcedure { get { return alarmProcedure; } set { alarmProcedure = value; } }

        /// <summary>
        /// How long (seconds) the alarm notification is shown
        /// </summary>
        [DataMember]
        public int NotificationDuration { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="AlarmActionDto"/>
        /// </summary>
        /// <param name="id">Id of the action. Null if not yet added to the database.</param>
        /// <param name="version">Version of the action. Null if not yet added to the database.</param>
        public AlarmActionDto(int? id, int? version) : base(id, version, ActionType.Alarm)
        {
        }
    }
}
