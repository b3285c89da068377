/*
 * Code-behind for a user control that keeps one NavigationContent value of any type in WPF's
 * property system so XAML and bindings can set it; with no metadata given, it starts as null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Tabs
{
    public partial class TabNavigationView : UserControl
    {
        public static readonly DependencyProperty NavigationContentProperty = DependencyProperty.Register(@"NavigationContent", typeof(object), typeof(TabNavigationView));

        public TabNavigationView()
        {
            InitializeComponent();
        }

        public object NavigationContent
        {
            get { return GetValue(NavigationContentProperty); }
            set { SetValue(NavigationContentProperty, value); }
        }
    }
}
