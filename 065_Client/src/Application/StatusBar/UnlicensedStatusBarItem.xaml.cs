/*
 * Code-behind for a status bar item whose visuals come from its XAML; the constructor only loads
 * them.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar {
  public partial class UnlicensedStatusBarItem : StatusBarItem {
    public UnlicensedStatusBarItem() {
      InitializeComponent();
    }
  }
}
