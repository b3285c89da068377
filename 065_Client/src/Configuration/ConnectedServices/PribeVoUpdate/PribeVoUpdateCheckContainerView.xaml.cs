/*
 * Code-behind whose constructor only loads the view's XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
  public partial class PribeVoUpdateCheckContainerView
  {
    public PribeVoUpdateCheckContainerView()
    {
      InitializeComponent();
    }
  }
}
