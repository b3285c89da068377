/*
 * Represents a configuration file as a value source: it displays the file name, keeps the full
 * path, is checked by default and turns off the show-all-parameters option.
 */
using Client.Common.UI.Wizard;
using Client.Properties;
using CA.Core.Properties;
using System.IO;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
   internal class FileSourceViewModel : ValueSourceViewModel
   {
      private readonly string toolTip;

      /// <summary>
      /// The base class receives only the file name, so a path like C:\cfg\cam.bin is displayed as
      /// cam.bin, while the tooltip below uses the full path.
      /// </summary>
      public FileSourceViewModel(
         string filePath,
         string model,
         string firmware,
         Configuration configuration)
         : base(Path.GetFileName(filePath), model, firmware, configuration)
      {
         this.FilePath = filePath;
         this.toolTip = Resources.DeviceConfigurationWizard_FileSource_ToolTip.FormatUI(filePath, model, firmware);
      }

      public string FilePath { get; private set; }

      public string FileName => Path.GetFileName(this.FilePath);

      public override string ToolTip => this.toolTip;

      public override bool IsCheckedByDefault => true;

      public override bool IsShowAllParametersEnabled => false;
   }
}
