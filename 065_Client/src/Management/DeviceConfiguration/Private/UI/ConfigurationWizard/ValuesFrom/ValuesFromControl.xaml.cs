/*
 * Code-behind for the values-from user control; the constructor only loads the XAML-defined layout
 * and adds no further logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
   /// <summary>
   /// Interaction logic for ValuesFromControl.xaml
   /// </summary>
   internal partial class ValuesFromControl : UserControl
   {
      #region Constructor(s)

      public ValuesFromControl()
      {
         this.InitializeComponent();
      }

      #endregion Constructor(s)
   }
}
