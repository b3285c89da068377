/*
 * Code-behind for the device configuration wizard's chrome window; its constructor only loads the
 * XAML-defined layout through InitializeComponent and holds no other logic.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard
{
   using System.Diagnostics.CodeAnalysis;
   using System.Windows;
   using Client.Common.RenderWindow;
   using Client.Common.UI.Wizard;

   /// <summary>
   /// Interaction logic for DeviceConfigurationWizardDialog.xaml
   /// </summary>
   internal partial class DeviceConfigurationWizardDialog : ChromeWindow
   {
      public DeviceConfigurationWizardDialog()
      {
         this.InitializeComponent();
      }
   }
}
