/*
 * Holds three tag commands in static slots shared across the application. TagsCommandsProxy
 * exposes the same slots as instance properties, so assigning through any proxy changes them for
 * every reader.
 */
using System.Windows.Input;

namespace Client.Management.DeviceManagement.List.Tags
{
    public static class TagsCommands
    {
        public static ICommand? NewTagCommand { get; set; }
        public static ICommand? DeleteTagCommand { get; set; }
        public static ICommand? RenameTagCommand { get; set; }
    }

    public class TagsCommandsProxy
    {
        public virtual ICommand? NewTagCommand
        {
            get => TagsCommands.NewTagCommand;
            set => TagsCommands.NewTagCommand = value;
        }
        public virtual ICommand? DeleteTagCommand
        {
            get => TagsCommands.DeleteTagCommand;
            set => TagsCommands.DeleteTagCommand = value;
        }
        public virtual ICommand? RenameTagCommand
        {
            get => TagsCommands.RenameTagCommand;
            set => TagsCommands.RenameTagCommand = value;
        }
    }
}
