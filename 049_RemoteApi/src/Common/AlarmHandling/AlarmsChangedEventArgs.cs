#region

using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common.AlarmHandling
{
    /// <summary>
    /// Defines the event arguments for the AlarmsChanged event.
    /// </summary>
    [DataContract]
    public class AlarmsChangedEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the AlarmsChangedEventArgs class.
        /// </summary>
        /// <param name="addedAlarms"> The added alarms. </param>
        /// <param name="updatedAlarms"> The updated alarms. </param>
        public AlarmsChangedEventArgs(IList<AlarmDto> addedAlarms, IList<AlarmDto> updatedAlarms)
        {
            // Both lists are stored as given, without a copy or a null check; either may be null
            // or empty, and nothing stops one alarm from appearing in both.
            AddedAlarms = addedAlarms;
            UpdatedAlarms = updatedAlarms;
        }

        /// <summary>
        /// Gets or sets the added alarms.
        /// </summary>
        [DataMember]
        public IList<AlarmDto> AddedAlarms { get; set; }

        /// <summary>
        /// Gets or sets the updated alarms.
        /// </summary>
        [DataMember]
        public IList<AlarmDto> UpdatedAlarms { get; set; }
    }
}
