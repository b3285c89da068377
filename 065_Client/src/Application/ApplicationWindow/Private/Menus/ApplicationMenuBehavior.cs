/*
 * Attached to the ContentPresenter that holds the application menu. When that presenter loads, it
 * merges each workspace menu from the WorkspaceMenus items control into the application menu
 * through MenuMerger.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow.Private.Menus
{
    public class ApplicationMenuBehavior : BehaviorBase<ContentPresenter>
    {
        /// <summary>
        /// Items control whose generated containers each hold one workspace Menu as their first
        /// visual child.
        /// </summary>
        public static readonly DependencyProperty WorkspaceMenusProperty =
            DependencyProperty.Register("WorkspaceMenus", typeof(ItemsControl), typeof(ApplicationMenuBehavior));

        public ItemsControl WorkspaceMenus { get => (ItemsControl)GetValue(WorkspaceMenusProperty); set => SetValue(WorkspaceMenusProperty, value); }

        protected override void Initialize()
        {
            base.Initialize();
            base.AssociatedObject.Loaded += AssociatedObjectOnLoaded;
        }

        protected override void Uninitialize()
        {
            base.AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
            base.Uninitialize();
            // Clearing ItemsSource empties the workspace menus control after the Loaded handler
            // has been removed.
            WorkspaceMenus.ItemsSource = null;
        }

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            MergeMenus();
        }

        private void MergeMenus()
        {
            // Applying the template first makes sure the presenter's visual child exists before it
            // is read as the application Menu.
            AssociatedObject.ApplyTemplate();
            var menu = (Menu)VisualTreeHelper.GetChild(AssociatedObject, 0);

            var merger = new MenuMerger(menu);
            foreach (var menuContent in WorkspaceMenus.Items)
            {
                // Each generated container's template is applied so that its first child, the
                // workspace Menu, can be read.
                var container = (FrameworkElement)WorkspaceMenus.ItemContainerGenerator.ContainerFromItem(menuContent);

                container.ApplyTemplate();

                var workspaceMenu = (Menu)VisualTreeHelper.GetChild(container, 0);
                // A split index of 0 starts every workspace's insertions from the front of the
                // main menu; the owner type comes from the attached WorkspaceType value on that
                // menu.
                merger.MergeWorkspace(workspaceMenu, MenuMergeBehavior.GetWorkspaceType(workspaceMenu), 0);
            }
        }
    }
}
