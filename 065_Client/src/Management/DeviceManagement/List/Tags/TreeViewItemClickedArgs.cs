/*
 * Carries a clicked tree item's data context and the mouse button involved, both set once at
 * construction, as the tree click command's parameter.
 */
using System.Windows.Input;

namespace Client.Management.DeviceManagement.List.Tags
{
    public class TreeViewItemClickedArgs
    {
        public TreeViewItemClickedArgs(object? dataContext, MouseButton mouseButton)
        {
            this.DataContext = dataContext;
            this.MouseButton = mouseButton;
        }

        public object? DataContext
        {
            get;
            private set;
        }

        public MouseButton MouseButton
        {
            get;
            private set;
        }
    }
}
