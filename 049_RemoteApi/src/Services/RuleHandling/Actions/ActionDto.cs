using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>Transfer object for actions that are used within rules</summary>
    [KnownType(typeof(AlarmActionDto))]
    [KnownType(typeof(EmailActionDto))]
    [KnownType(typeof(IOActionDto))]
    [KnownType(typeof(RecordActionDto))]
    [KnownType(typeof(LiveViewActionDto))]
    [KnownType(typeof(HttpNotificationActionDto))]
    [KnownType(typeof(AccessControlActionDto))]
    [KnownType(typeof(SirenAndLightActionDto))]
    [KnownType(typeof(VirtualIOActionDto))]
    [KnownType(typeof(BookmarkActionDto))]
    [KnownType(typeof(DecoderActionDto))]
    [KnownType(typeof(TurnRulesOnOrOffActionDto))]
    [KnownType(typeof(MobileAppNotificationActionDto))]
    [KnownType(typeof(ConfiguredComponentActionDto))]
    [DataContract]
    public abstract class ActionDto : DBDto
    {
        /// <summary>
        /// The action kind is a serialized private field with no setter. Each subclass fixes it
        /// through the constructor, and a new subclass must be added to the KnownType list.
        /// </summary>
        [DataMember]
        private ActionType actionType;

        /// <summary>
        /// Get the type of action. Determines what kind of action Dto is being represented.
        /// Cannot be null when ActionDto instance is created.
        /// </summary>
        public ActionType ActionType
        {
            get { return actionType; }
        }

        protected ActionDto(int? id, int? version, ActionType type)
            : base(id, version)
        {
            // The ActionType must match the subclass; nothing here checks that they agree.
            actionType = type;
        }
    }
}
