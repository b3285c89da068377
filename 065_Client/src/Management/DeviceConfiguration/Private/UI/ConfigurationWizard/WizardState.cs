using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom;
using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using Client.Management.DeviceManagement.List.DeviceList;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard
{
   /// <summary>
   /// Data shared by the wizard pages: the inputs given at construction and the choices the pages
   /// write back.
   /// </summary>
   internal class WizardState
   {
      public WizardState(
         IList<ParameterViewModelBase> parameterDefinitions,
         Configuration mergedConfiguration, 
         IDictionary<DeviceViewModel, Configuration> deviceConfigurations)
      {
         this.ParameterDefinitions = parameterDefinitions;
         this.MergedConfiguration = mergedConfiguration;
         this.DeviceConfigurations = deviceConfigurations;
      }

      public IList<ParameterViewModelBase> ParameterDefinitions { get; private set; }

      public Configuration MergedConfiguration { get; private set; }

      public IDictionary<DeviceViewModel, Configuration> DeviceConfigurations { get; private set; }

      /// <summary>
      /// Built anew on every read. Order follows the dictionary's key enumeration, and edits to the
      /// returned list are not kept.
      /// </summary>
      public IList<IdDto> Devices => this.DeviceConfigurations.Keys.Select(device => device.DeviceId).ToList();

      /// <summary>
      /// This and the other Selected members stay null until a page assigns them. Nothing in this
      /// class initialises them.
      /// </summary>
      public Dictionary<string, string> SelectedParameters { get; set; }

      /// <summary>
      /// List of Action rules to be set.
      /// </summary>
      public List<ActionRuleDto> SelectedActionRules { get; set; }

      /// <summary>
      /// Delete existing action rules.
      /// </summary>
      public bool RemoveExistingActionRules { get; set; }

      /// <summary>
      /// List of schedules to be set.
      /// </summary>
      public IList<ScheduleDto> SelectedSchedules { get; set; }

      /// <summary>
      /// The flag is indicating whether the Stream Profiles will be configured or not.
      /// </summary>
      public bool IsConfiguringStreamProfiles { get; set; }

      /// <summary>
      /// List of Stream Profiles to be set.
      /// </summary>
      public IList<StreamProfileDto> SelectedStreamProfiles { get; set; }

      /// <summary>
      /// The flag is indicating whether the VMD Windows will be configured or not.
      /// </summary>
      public bool IsConfiguringVmdWindows { get; set; }

      /// <summary>
      /// List of VMD1 Windows to be set.
      /// </summary>
      public IReadOnlyList<Vmd1WindowDto> SelectedVmd1Windows { get; set; }

      /// <summary>
      /// List of AcapVmd Windows to be set.
      /// </summary>
      public IReadOnlyList<AcapVmdDto> SelectedAcapVmdConfigurations { get; set; }
   }
}
