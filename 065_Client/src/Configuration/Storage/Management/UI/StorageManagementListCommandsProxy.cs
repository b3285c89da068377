/*
 * Wraps the static hyperlink command in an instance property, so every read and write reaches the
 * shared static value.
 */
using System.Windows.Input;

namespace Client.Configuration.Storage.Management.UI
{
    public class StorageManagementListCommandsProxy
    {
        public virtual ICommand? WebHyperlinkCommand
        {
            get => StorageManagementListCommands.WebHyperlinkCommand;
            set => StorageManagementListCommands.WebHyperlinkCommand = value;
        }
    }
}
