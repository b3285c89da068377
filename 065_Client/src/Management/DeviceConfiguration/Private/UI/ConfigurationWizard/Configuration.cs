using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom;
using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using Client.Management.DeviceManagement.List.DeviceList;
using System.Collections.Generic;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard
{
   /// <summary>
   /// Configuration read from one source: parameter values plus, for each feature, a support flag
   /// and the items found.
   /// </summary>
   internal class Configuration
   {
      /// <summary>
      /// Parameters only. Every feature is marked unsupported and given an empty list, so this
      /// overload never leaves a collection null.
      /// </summary>
      public Configuration(IDictionary<string, string> parameterValues)
         : this(
            parameterValues, 
            false, 
            new List<ActionRuleDto>(), 
            new List<ScheduleDto>(), 
            false, 
            new List<StreamProfileDto>(),
            false,
            new List<Vmd1WindowDto>(),
            new List<AcapVmdDto>())
      {
      }

      /// <summary>
      /// The collections are stored by reference, not copied, so later changes by the caller show
      /// through. Only ParameterValues and ActionRules can be replaced after construction.
      /// </summary>
      public Configuration(
         IDictionary<string, string> parameterValues,
         bool isSourceSupportingActionRules, 
         IList<ActionRuleDto> actionRules,
         IList<ScheduleDto> schedules,
         bool isSourceSupportingStreamProfiles, 
         IList<StreamProfileDto> streamProfiles,
         bool isSourceSupportingVmd,
         IReadOnlyList<Vmd1WindowDto> vmd1Windows,
         IReadOnlyList<AcapVmdDto> acapConfigurations)
      {
         this.ParameterValues = parameterValues;
         this.IsSourceSupportingActionRules = isSourceSupportingActionRules;
         this.ActionRules = actionRules;
         this.Schedules = schedules;
         this.IsSourceSupportingStreamProfiles = isSourceSupportingStreamProfiles;
         this.StreamProfiles = streamProfiles;
         this.IsSourceSupportingVmd = isSourceSupportingVmd;
         this.Vmd1Windows = vmd1Windows;
         this.AcapConfigurations = acapConfigurations;
      }

      /// <summary>
      /// The values of the parameter configuration.
      /// </summary>
      public IDictionary<string, string> ParameterValues { get; set; }

      /// <summary>
      /// True if the source device is support action rules.
      /// </summary>
      public bool IsSourceSupportingActionRules { get; private set; }

      /// <summary>
      /// List of actions rules current setting for the device and if the action rules are supported.
      /// </summary>
      public IList<ActionRuleDto> ActionRules { get; set; }

      /// <summary>
      /// List of schedules current setting for the device and if the schedules are supported.
      /// </summary>
      public IList<ScheduleDto> Schedules { get; private set; }

      /// <summary>
      /// True if the source device is support stream profiles.
      /// </summary>
      public bool IsSourceSupportingStreamProfiles { get; private set; }

      /// <summary>
      /// List of stream profiles current setting for the device and if the stream profiles are supported.
      /// </summary>
      public IList<StreamProfileDto> StreamProfiles { get; private set; }

      /// <summary>
      /// True if the source device is support vmd.
      /// </summary>
      public bool IsSourceSupportingVmd { get; private set; }

      /// <summary>
      /// List of VMD1 Windows current setting for the device and if the VMD1 Windows are supported.
      /// </summary>
      public IReadOnlyList<Vmd1WindowDto> Vmd1Windows { get; private set; }

      /// <summary>
      /// List of ACAP VMD current setting for the device and if the VMD ACAP Windows are supported.
      /// </summary>
      public IReadOnlyList<AcapVmdDto> AcapConfigurations { get; private set; }
   }
}
