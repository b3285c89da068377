/*
 * Represents a single device as a source of configuration values, keeping its id and MAC address
 * beside the base name, model, firmware and configuration.
 */
using Client.Properties;
using CA.Core.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
   internal class DeviceSourceViewModel : ValueSourceViewModel
   {
      private readonly string toolTip;

      public DeviceSourceViewModel(
         string name, 
         IdDto deviceId, 
         string macAddress, 
         string model, 
         string firmware,
         Configuration configuration)
         : base(name, model, firmware, configuration)
      {
         this.DeviceId = deviceId;
         this.MacAddress = macAddress;
         // The tooltip is formatted once here from the name, MAC address, model and firmware, and
         // ToolTip returns this stored text.
         this.toolTip = Resources.DeviceConfigurationWizard_DeviceSource_ToolTip.FormatUI(name, macAddress, model, firmware);
      }

      public string MacAddress { get; private set; }

      public IdDto DeviceId { get; private set; }

      public override string ToolTip => this.toolTip;
   }
}
