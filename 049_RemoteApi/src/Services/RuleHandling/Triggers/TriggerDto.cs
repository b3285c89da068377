using WindowsClientApi.Common;
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Transfer object keeping basic information about triggers.
    /// Inherit from this class to implement triggers with additional information
    /// </summary>
    [KnownType(typeof(IOTriggerDto))]
    [KnownType(typeof(MotionDetectionTriggerDto))]
    [KnownType(typeof(AlwaysActiveTriggerDto))]
    [KnownType(typeof(ManualRecordingTriggerDto))]
    [KnownType(typeof(SystemTriggerDto))]
    [KnownType(typeof(MetadataTriggerDto))]
    [KnownType(typeof(DeviceEventTriggerDto))]
    [KnownType(typeof(ManualTriggerDto))]
    [KnownType(typeof(AccessControlTriggerDto))]
    [KnownType(typeof(LiveViewTriggerDto))]
    [KnownType(typeof(ObjectDetectionTriggerDto))]
    [KnownType(typeof(BodyWornActivatedLiveStreamTriggerDto))]
    [KnownType(typeof(ComponentTriggerInstanceDto))]
    [DataContract]
    public abstract class TriggerDto : DBDto
    {
        #region Private fields

        /// <summary>
        /// The type is serialized as a field and has no setter, so it is fixed by the subclass
        /// constructor. After deserialization it holds whatever the sender wrote.
        /// </summary>
        [DataMember]
        private TriggerType triggerType;

        #endregion Private fields

        #region Public properties

        /// <summary>
        /// Type of the trigger. Determines what kind of trigger dto is being represented.
        /// Is not null when the TriggerDto instance is created.
        /// </summary>
        public TriggerType TriggerType
        {
            // Read-only by design: callers choose a trigger kind by constructing the matching
            // subclass, not by changing this value.
            get { return triggerType; }
        }

        #endregion Public properties

        /// <summary>
        /// Base constructor fro trigger Data Transfer Objects. The class is abstract so it cannot
        /// be instantiated without inheritance.
        /// </summary>
        /// <param name="type">The type of trigger. Should always be specified.</param>
        /// <param name="id">Id of the motion trigger. Null if not yet added to the database.</param>
        /// <param name="version">Version of the motion trigger. Null if not yet added to the database.</param>
        protected TriggerDto(int? id, int? version, TriggerType type)
            : base(id, version)
        {
            // Each concrete subclass passes its own TriggerType here. A new subclass must also be
            // added as a KnownType above, or the contract serializer rejects it when it arrives
            // through the base type.
            triggerType = type;
        }

        /// <summary>
        /// Base constructor fro trigger Data Transfer Objects. The class is abstract so it cannot
        /// be instantiated without inheritance.
        /// </summary>
        /// <param name="type">The type of trigger. Should always be specified.</param>
        /// <param name="id">Id of the motion trigger. Null if not yet added to the database.</param>
        /// <param name="version">Version of the motion trigger. Null if not yet added to the database.</param>
        /// <param name="serverId">Guid for the server that has this trigger</param>
        protected TriggerDto(Guid serverId, int? id, int? version, TriggerType type)
            : base(serverId, id, version)
        {
            // This overload passes the server guid to the base type so the trigger can be tied to
            // a specific server.
            triggerType = type;
        }

        /// <summary>
        /// Parameterless base constructor for trigger Data Transfer Objects.
        /// </summary>
        protected TriggerDto()
        {
        }
    }
}
