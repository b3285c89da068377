using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Video.ButtonHandling;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Specifies data for a manual trigger
    /// </summary>
    [DataContract]
    public class ManualTriggerDto : TriggerDto
    {
        /// <summary>
        /// The trigger type is fixed to ManualTrigger. Deserialization skips this constructor, so a
        /// payload without a binding list leaves that list null.
        /// </summary>
        public ManualTriggerDto(int? id, int? version)
            : base(id, version, TriggerType.ManualTrigger)
        {
            // Both binding update lists start empty, and IsCameraBindingsUpdated and
            // IsMapBindingsUpdated start false. A new trigger therefore tells clients to keep
            // their stored bindings.
            ButtonCameraBindingUpdate = new List<ButtonCameraBindingUpdateDto>();
            ButtonMapBindingUpdate = new List<ButtonMapBindingUpdateDto>();
        }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        [DataMember]
        public ButtonConfigurationDto ButtonConfiguration { get; set; }

        /// <summary>
        /// No longer used. Kept for backwards compatibility.
        /// </summary>
        [DataMember]
        public bool TriggerOnToggled { get; set; }

        /// <summary>
        /// Update information regarding changes in button and camera bindings.
        /// If we are transferring button configurations we assume that the clients already have
        /// the camera bindings and assume that there has not been any changes.
        /// </summary>
        [DataMember]
        public IEnumerable<ButtonCameraBindingUpdateDto> ButtonCameraBindingUpdate { get; set; }

        /// <summary>
        /// Update information regarding changes in button and map bindings.
        /// If we are transferring button configurations we assume that the clients already have
        /// the map bindings and assume that there has not been any changes.
        /// </summary>
        [DataMember]
        public IEnumerable<ButtonMapBindingUpdateDto> ButtonMapBindingUpdate { get; set; }

        /// <summary>
        /// Is this update transferring data about camera bindings or are the clients expected to use
        /// their currently stored data with this trigger.
        /// </summary>
        [DataMember]
        public bool IsCameraBindingsUpdated { get; set; }

        /// <summary>
        /// Is this update transferring data about map bindings or are the clients expected to use
        /// their currently stored data with this trigger.
        /// </summary>
        [DataMember]
        public bool IsMapBindingsUpdated { get; set; }
    }

}
