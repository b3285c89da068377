/*
 * Represents a configuration labelled as all devices as one value source; it passes null for model
 * and firmware and takes its name and tooltip from resources.
 */
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
   internal class MergedSourceViewModel : ValueSourceViewModel
   {
      public MergedSourceViewModel(Configuration configuration)
         : base(Resources.AllDevicesItem_Name, null, null, configuration)
      {
      }

      public override string ToolTip => Resources.DeviceConfigurationWizard_MergedSource_ToolTip;
   }
}
