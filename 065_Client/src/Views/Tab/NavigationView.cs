/*
 * A content control with three extra content slots, for a navigation bar, a left side bar and a
 * right side bar, each an object-typed dependency property so it can be bound or styled like
 * Content. The static constructor registers all three before any instance exists, and it points
 * the default style key at this type so the control's template comes from a style keyed by
 * NavigationView.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Tab
{
    public class NavigationView : ContentControl
    {
        static NavigationView()
        {
            NavigationBarContentProperty = DependencyProperty.Register(
                "NavigationBarContent", typeof(object), typeof(NavigationView));

            SideBarContentProperty = DependencyProperty.Register(
                "SideBarContent", typeof(object), typeof(NavigationView));

            RightSideBarContentProperty = DependencyProperty.Register(
                "RightSideBarContent", typeof(object), typeof(NavigationView));

            // Without this override, style lookup falls back to the ContentControl style, which
            // knows nothing of the three extra slots.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationView),
                new FrameworkPropertyMetadata(typeof(NavigationView)));
        }

        public static readonly DependencyProperty NavigationBarContentProperty;

        public object NavigationBarContent
        {
            get { return GetValue(NavigationBarContentProperty); }
            set { SetValue(NavigationBarContentProperty, value); }
        }

        public static readonly DependencyProperty SideBarContentProperty;

        public object SideBarContent
        {
            get { return GetValue(SideBarContentProperty); }
            set { SetValue(SideBarContentProperty, value); }
        }

        public static readonly DependencyProperty RightSideBarContentProperty;

        public object RightSideBarContent
        {
            get { return GetValue(RightSideBarContentProperty); }
            set { SetValue(RightSideBarContentProperty, value); }
        }
    }
}
