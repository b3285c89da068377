/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.ClientTab.Private.Acs.General
{
  public partial class ClientCustomizeView : UserControl
  {     
    public ClientCustomizeView()
    {
      InitializeComponent();
    }
  }
}
