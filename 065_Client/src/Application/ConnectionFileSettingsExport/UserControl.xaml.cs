/*
 * Declares a partial UserControl class whose constructor does nothing.
 */
namespace Client.Application.ConnectionFileSettingsExport
{
    public partial class UserControl
    {
        public UserControl()
        {
        }
    }
}
