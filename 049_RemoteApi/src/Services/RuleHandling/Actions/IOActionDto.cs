using WindowsClientApi.DeviceHandling.IO;
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>Dto object for IO action</summary>
    [DataContract]
    public class IOActionDto : ActionDto
    {
        #region Private fields

        [DataMember]
        private int? portId;
        [DataMember]
        private IOStateDto newState;
        [DataMember]
        private bool isPulse;
        /// <summary>
        /// The pulse length has no stated unit here and is not range checked. IsPulse and
        /// IsTimedPulse are separate serialized flags that nothing keeps in step.
        /// </summary>
        [DataMember]
        private int pulseLength;

        #endregion

        /// <summary>
        /// Flag indicating if the state change expires automatically
        /// </summary>
        [DataMember]
        public bool IsTimedPulse { get; set; }

        /// <summary>Creates an instance of <see cref="IOActionDto"/></summary>
        /// <param name="id">Id of the action. Null if not yet added to the database.</param>
        /// <param name="version">Version of the action. Null if not yet added to the database.</param>
        public IOActionDto(int? id, int? version) : base(id, version, ActionType.IO)
        {
        }

        #region Properties

        /// <summary>
        /// Port id of the IO port to act on 
        /// </summary>
        public int? PortId { get { return portId; } set { portId = value; } }

        /// <summary>
        /// New state of the IO port 
        /// </summary>
        public IOStateDto NewState { get { return newState; } set { newState = value; } }

        /// <summary>
        /// Property saying if the action should be a pulse or not
        /// </summary>
        public bool IsPulse { get { return isPulse; } set { isPulse = value; } }

        /// <summary>
        /// Length of the pulse
        /// </summary>
        public int PulseLength { get { return pulseLength; } set { pulseLength = value; } }

        #endregion
    }
}
