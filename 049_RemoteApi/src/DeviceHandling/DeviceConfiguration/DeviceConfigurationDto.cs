/*
 * Gathers a device's configuration into one serializable object: parameter definitions, action
 * rules with their schedules, stream profiles and two kinds of motion detection settings. Each
 * feature list sits next to a flag for whether the device supports that feature. The flag and the
 * list are stored independently, so a false flag does not force its list to be null or empty. The
 * constructor stores every argument as given, without checks or copies. SetDeviceConfigurationDto
 * mirrors most of these fields for the write direction, but it uses plain name/value parameters
 * instead of definitions.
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
    public class DeviceConfigurationDto
    {
        public DeviceConfigurationDto(
            IList<ParameterDefinitionDto> parameterDefinitions, 
            bool isSupportingActionRules,
            IList<ActionRuleDto> actionRules, 
            IList<ScheduleDto> schedules,
            bool isSupportingStreamProfiles,
            IList<StreamProfileDto> streamProfiles,
            bool isSupportingVmd1,
            IList<Vmd1WindowDto> vmd1Windows,
            bool isSupportingVmd2,
            Vmd2Dto vmd2Configuration
            )
        {
            ParameterDefinitions = parameterDefinitions;
            IsSupportingActionRules = isSupportingActionRules;
            ActionRules = actionRules;
            Schedules = schedules;
            IsSupportingStreamProfiles = isSupportingStreamProfiles;
            StreamProfiles = streamProfiles;
            IsSupportingVmd1 = isSupportingVmd1;
            Vmd1Windows = vmd1Windows;
            IsSupportingVmd2 = isSupportingVmd2;
            Vmd2Configuration = vmd2Configuration;
        }

        /// <summary>
        /// Entries are concrete subclasses of ParameterDefinitionDto. Each reports its kind through
        /// ParameterType and its current value as text through StringValue.
        /// </summary>
        [DataMember]
        public IList<ParameterDefinitionDto> ParameterDefinitions { get; private set; }

        [DataMember]
        public bool IsSupportingActionRules { get; private set; }

        [DataMember]
        public IList<ActionRuleDto> ActionRules { get; private set; }

        [DataMember]
        public IList<ScheduleDto> Schedules { get; private set; }


        [DataMember]
        public bool IsSupportingStreamProfiles { get; private set; }

        [DataMember]
        public IList<StreamProfileDto> StreamProfiles { get; private set; }

        [DataMember]
        public bool IsSupportingVmd1 { get; private set; }

        [DataMember]
        public IList<Vmd1WindowDto> Vmd1Windows { get; private set; }

        [DataMember]
        public bool IsSupportingVmd2 { get; private set; }

        [DataMember]
        public Vmd2Dto Vmd2Configuration { get; private set; }
    }
}
