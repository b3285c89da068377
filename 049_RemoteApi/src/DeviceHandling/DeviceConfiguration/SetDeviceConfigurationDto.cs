/*
 * Carries the values of a device configuration change: parameter name/value pairs, action rules
 * with schedules, stream profiles, and Vmd1 and Vmd2 motion detection settings. Unlike
 * DeviceConfigurationDto it has no support flags. Instead, three booleans accompany the lists:
 * RemoveExistingActionRules beside the action rules, ApplyStreamProfiles beside the stream
 * profiles, and ApplyVmd beside both motion detection settings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration
{
    [DataContract]
    public class SetDeviceConfigurationDto
    {
        /// <summary>
        /// Arguments are stored as given, with no null checks or copies, so later changes to a
        /// caller's list show through this object.
        /// </summary>
        public SetDeviceConfigurationDto(
            IList<DeviceParameterDto> parameterList,
            IList<ActionRuleDto> actionRules,
            bool removeExistingActionRules,
            IList<ScheduleDto> schedules,
            IList<StreamProfileDto> streamProfiles,
            bool applyStreamProfiles,
            IList<Vmd1WindowDto> vmd1Windows,
            Vmd2Dto vmd2Configuration,
            bool applyVmd
        )
        {
            ParameterList = parameterList;
            ActionRules = actionRules;
            RemoveExistingActionRules = removeExistingActionRules;
            Schedules = schedules;
            StreamProfiles = streamProfiles;
            ApplyStreamProfiles = applyStreamProfiles;
            Vmd1Windows = vmd1Windows;
            Vmd2Configuration = vmd2Configuration;
            ApplyVmd = applyVmd;
        }

        [DataMember]
        public IList<DeviceParameterDto> ParameterList { get; private set; }

        [DataMember]
        public IList<ActionRuleDto> ActionRules { get; private set; }

        [DataMember]
        public bool RemoveExistingActionRules { get; private set; }

        [DataMember]
        public IList<ScheduleDto> Schedules { get; private set; }

        [DataMember]
        public IList<StreamProfileDto> StreamProfiles { get; private set; }

        [DataMember]
        public bool ApplyStreamProfiles { get; private set; }

        [DataMember]
        public IList<Vmd1WindowDto> Vmd1Windows { get; private set; }

        [DataMember]
        public Vmd2Dto Vmd2Configuration { get; private set; }

        /// <summary>
        /// The single ApplyVmd flag covers both Vmd1Windows and Vmd2Configuration, so the two
        /// cannot be flagged separately.
        /// </summary>
        [DataMember]
        public bool ApplyVmd { get; private set; }
    }
}
