using System.Windows.Input;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    /// <summary>
    /// Process-wide command slots; TagsControlViewModel fills them, so a second instance would
    /// replace them.
    /// </summary>
    public static class TagsCommands
    {
        public static ICommand NewTagCommand
        {
            get; set;
        }

        public static ICommand DeleteTagCommand
        {
            get; set;
        }

        public static ICommand RenameTagCommand
        {
            get; set;
        }
    }

    //
    // Sadly XAML can only reference static properties on singletons - which can sometimes be a problem to readily
    // get static references to other components - that's why we introduce these proxy's
    //
    public class TagsCommandsProxy
    {
        public virtual ICommand NewTagCommand {
            get { return TagsCommands.NewTagCommand; }
            set { TagsCommands.NewTagCommand = value; }
        }

        public virtual ICommand DeleteTagCommand {
            get { return TagsCommands.DeleteTagCommand; }
            set { TagsCommands.DeleteTagCommand = value; }
        }

        public virtual ICommand RenameTagCommand {
            get { return TagsCommands.RenameTagCommand; }
            set { TagsCommands.RenameTagCommand = value; }
        }
    }
}
