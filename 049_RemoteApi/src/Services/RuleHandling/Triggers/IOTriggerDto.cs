using WindowsClientApi.DeviceHandling.IO;
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>Transfer Object keeping information about an IO trigger </summary>
    [DataContract]
    public class IOTriggerDto : TriggerDto
    {
        #region Private fields

        /// <summary>
        /// Only the private fields carry DataMember, so the contract sends these fields and the
        /// public properties below are plain wrappers that add no checks. Renaming a field changes
        /// the member name on the wire.
        /// </summary>
        [DataMember]
        private int? portId;
        [DataMember]
        private IOStateDto triggerState;
        [DataMember]
        private TimeSpan hysteresis;

        #endregion Private fields

        /// <summary> Creates a new instance of <see cref="IOTriggerDto"/> </summary>
        /// <param name="id">Id of the trigger. Null if not yet added to the database.</param>
        /// <param name="version">Version of the trigger. Null if not yet added to the database.</param>
        public IOTriggerDto(int? id, int? version) : base(id, version, TriggerType.IO)
        {
        }

        #region Public properties

        /// <summary>
        /// Port id of the IO port that triggers the rule
        /// </summary>
        public int? PortId
        {
            // A null port id is passed through unchanged; nothing in this type requires a port to
            // be chosen.
            get { return portId; }
            set { portId = value; }
        }

        /// <summary>
        /// The state of the IO port that triggers the rule
        /// </summary>
        public IOStateDto TriggerState
        {
            get { return triggerState; }
            set { triggerState = value; }
        }

        /// <summary>
        /// Gets or sets the hysteresis on the trigger.
        /// </summary>
        public TimeSpan Hysteresis
        {
            // The hysteresis is stored as given, with no range check, so a zero or negative
            // TimeSpan travels to the other side unchanged.
            get { return hysteresis; }
            set { hysteresis = value; }
        }

        #endregion Public properties
    }
}
