using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core;
using Client.Properties;

namespace Client.Common.UI.Controls.TreeView
{
    // How the selected items was selected
    public enum MultiSelectTreeViewSelectionAction
    {
        //The selection is done by the user
        User,

        // The selection is done by internal filtering.
        Filtering,

        // An item was added to the selection by the user.
        Added,

        // The user changed the selection (raised once per change, after Added).
        Selected
    }
}
