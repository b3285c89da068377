#region

using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common.AlarmHandling
{
    /// <summary>
    /// Defines a generic key/value pair associated with an alarm.
    /// </summary>
    [DataContract]
    public class AlarmKeyValueDto : DBDto
    {
        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private AlarmKey alarmKey;

        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private string triggerValue;

        /// <summary>
        /// The only constructor takes id and version; unlike AlarmDto there is no overload with a
        /// server id.
        /// </summary>
        public AlarmKeyValueDto(int? id, int? version)
            : base(id, version)
        {
        }

        /// <summary>
        /// Gets or sets key.
        /// </summary>
        public AlarmKey Key
        {
            get
            {
                return alarmKey;
            }

            set
            {
                alarmKey = value;
            }
        }

        /// <summary>
        /// Gets or sets value.
        /// </summary>
        public string Value
        {
            get
            {
                return triggerValue;
            }

            // Sent on the wire as triggerValue, and Key as alarmKey, because the fields carry the
            // data members.
            set
            {
                triggerValue = value;
            }
        }
    }
}
