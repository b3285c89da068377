namespace Client.Application.BodyWornSettingsExport
{
    public partial class UserControl : System.Windows.Controls.UserControl
    {
    }
}
