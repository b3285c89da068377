/*
 * Holds the data for one menu entry that a menu can bind to: header, command with its parameter, a
 * default flag and an optional list of submenu entries. All of these are fixed at construction.
 * Only IsEnabled, which starts true, and ToolTip can be changed later. Neither raises a change
 * notification when set.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.Views.UI
{
    public class MenuItemViewModel : MenuItemViewModelBase
    {
        public MenuItemViewModel(
            string header, 
            ICommand command, 
            object commandParameter, 
            bool isDefault = false,
            IEnumerable<MenuItemViewModelBase> submenuItems = null)
        {
            this.Header = header;
            this.Command = command;
            this.CommandParameter = commandParameter;
            this.IsDefault = isDefault;
            this.IsEnabled = true;
            // The default of null means the entry has no submenu.
            this.SubmenuItems = submenuItems;
        }

        public IEnumerable<MenuItemViewModelBase> SubmenuItems { get; }

        public string Header { get; }

        public ICommand Command { get; }

        public object CommandParameter { get; }

        public bool IsDefault { get; }

        public bool IsEnabled { get; set; }

        public object ToolTip { get; set; }
    }
}
