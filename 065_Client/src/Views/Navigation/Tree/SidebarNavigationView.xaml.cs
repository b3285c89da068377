/*
 * Code-behind for the sidebar navigation control; it loads its markup and exposes a bindable
 * SideBarContent dependency property that accepts any object.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Navigation.Tree
{
    public partial class SidebarNavigationView
    {
        public SidebarNavigationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the property defaults to null.
        /// </summary>
        public static readonly DependencyProperty SideBarContentProperty = DependencyProperty.Register("SideBarContent", typeof(object), typeof(SidebarNavigationView));
        public object SideBarContent
        {
            get => GetValue(SideBarContentProperty);
            set => SetValue(SideBarContentProperty, value);
        }
    }
}
