/*
 * Code-behind that only loads the control's XAML-defined content.
 */
namespace Client.Configuration.Servers.Private
{
  public partial class ServersControl
  {
    public ServersControl()
    {
      this.InitializeComponent();
    }
  }
}
