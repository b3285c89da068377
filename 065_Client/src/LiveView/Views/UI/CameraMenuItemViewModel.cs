/*
 * Menu item view models for context menus. One is an empty separator type; the other is a camera
 * menu item with an optional icon. Its checked state and visibility come from optional delegates
 * that run each time the property is read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// Separator to be used in the context menu. Equivalent to System.Windows.Controls.Separator.
    /// </summary>
    public class SeparatorViewModel : MenuItemViewModelBase
    {
    }

    public class CameraMenuItemViewModel : MenuItemViewModel
    {
        private readonly Func<bool> isChecked;
        private readonly Func<bool> isVisible;

        /// <summary>
        /// Forwards to the full constructor with no icon; only isDefault and later parameters keep
        /// their defaults.
        /// </summary>
        public CameraMenuItemViewModel(string header,
                                       ICommand command = null,
                                       object commandParameter = null,
                                       bool isDefault = false,
                                       Func<bool> isCheckedGetter = null,
                                       Func<bool> isVisible = null,
                                       IEnumerable<MenuItemViewModelBase> subMenuItems = null)
            : this(null, header, command, commandParameter, isDefault, isCheckedGetter, isVisible, subMenuItems)
        {
            //delegates to another generic constructor
        }

        public CameraMenuItemViewModel(Image icon,
                                       string header,
                                       ICommand command,
                                       object commandParameter,
                                       bool isDefault = false,
                                       Func<bool> isChecked = null,
                                       Func<bool> isVisible = null,
                                       IEnumerable<MenuItemViewModelBase> submenuItems = null) :
            base(header, command, commandParameter, isDefault, submenuItems)
        {
            this.Icon = icon;
            this.isChecked = isChecked;
            this.isVisible = isVisible;
            // Every item starts enabled, whatever the command.
            this.IsEnabled = true;
        }

        /// <summary>
        /// An item is checkable only when a checked-state getter was supplied.
        /// </summary>
        public bool IsCheckable => isChecked != null;

        /// <summary>
        /// Without a getter this is false and nothing is called.
        /// </summary>
        public bool IsChecked => IsCheckable && isChecked();

        //For UI testing
        public string AutomationId { get; set; }

        /// <summary>
        /// Visible when no visibility delegate was supplied; otherwise the delegate decides, and
        /// Collapsed removes the item from the menu layout.
        /// </summary>
        public Visibility MenuItemVisibility => isVisible == null || isVisible() ? Visibility.Visible : Visibility.Collapsed;

        public Image Icon { get; }
    }
}
