/*
 * Stores a Type on any WPF element through one attached property, WorkspaceType, which is read and
 * written with the static get and set pair.
 */
using System;
using System.Windows;

namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Encapsulates functionality used to merge menus from the specified workspace.
    /// </summary>
    public static class MenuMergeBehavior
    {
        /// <summary>
        /// Registered without metadata, so an element that never had it set returns null from
        /// GetWorkspaceType.
        /// </summary>
        public static readonly DependencyProperty WorkspaceTypeProperty =
            DependencyProperty.RegisterAttached("WorkspaceType", typeof (Type), typeof (MenuMergeBehavior));

        #region WorkspaceType

        public static Type GetWorkspaceType(DependencyObject dependencyObject)
        {
            return (Type) dependencyObject.GetValue(WorkspaceTypeProperty);
        }

        public static void SetWorkspaceType(DependencyObject dependencyObject, Type value)
        {
            dependencyObject.SetValue(WorkspaceTypeProperty, value);
        }

        #endregion
    }
}
