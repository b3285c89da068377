/*
 * Code-behind for the action rules page; the constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.ActionRules
{
   internal partial class ActionRulesControl : UserControl
   {
      public ActionRulesControl()
      {
         this.InitializeComponent();
      }
   }
}
