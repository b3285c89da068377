/*
 * Holds a single static hyperlink command shared by every user.
 */
using System.Windows.Input;

namespace Client.Configuration.Storage.Management.UI
{
    public static class StorageManagementListCommands
    {
        public static ICommand? WebHyperlinkCommand { get; set; }
    }
}
