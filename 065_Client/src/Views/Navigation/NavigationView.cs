using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Navigation
{
    /// <summary>
    /// General view navigation control.
    /// </summary>
    public class NavigationView : ContentControl
    {
        /// <summary>   The navigation bar content property. </summary>
        public static readonly DependencyProperty NavigationBarContentProperty;

        /// <summary>   The side bar content property. </summary>
        public static readonly DependencyProperty SideBarContentProperty;

        /// <summary>   The right side bar content property. </summary>
        public static readonly DependencyProperty RightSideBarContentProperty;

        /// <summary>   The side bar width property. </summary>
        public static readonly DependencyProperty SideBarWidthProperty;


        /// <summary>   Initializes static members of the NavigationView class. </summary>
        static NavigationView()
        {
            // The registered names must match the CLR wrapper names below, because XAML bindings
            // and templates resolve the properties by these strings.
            NavigationBarContentProperty = DependencyProperty.Register("NavigationBarContent", typeof(object), typeof(NavigationView));
            SideBarContentProperty = DependencyProperty.Register("SideBarContent", typeof(object), typeof(NavigationView));
            RightSideBarContentProperty = DependencyProperty.Register("RightSideBarContent", typeof(object), typeof(NavigationView));
            // The typed default of 300.0 must stay a double, because the registered type is double
            // and an integer literal would fail when the property is registered.
            SideBarWidthProperty = DependencyProperty.Register("SideBarWidth", typeof(double), typeof(NavigationView), new PropertyMetadata(300.0));

            // This points the default style key at this type, so the control takes its template
            // from the theme style keyed on NavigationView; without a matching style it renders
            // nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationView), new FrameworkPropertyMetadata(typeof(NavigationView)));
        }

        /// <summary>   Gets or sets the content of the navigation bar. </summary>
        /// <value> The content of the navigation bar. </value>
        public object NavigationBarContent
        {
            // The wrappers only forward to GetValue and SetValue, because bindings and styles set
            // the dependency property directly and skip any extra logic added here.
            get { return GetValue(NavigationBarContentProperty); }
            set { SetValue(NavigationBarContentProperty, value); }
        }


        /// <summary>   Gets or sets the content of the side bar. </summary>
        /// <value> The content of the side bar. </value>
        public object SideBarContent
        {
            get { return GetValue(SideBarContentProperty); }
            set { SetValue(SideBarContentProperty, value); }
        }


        /// <summary>   Gets or sets the content of the right side bar. </summary>
        /// <value> The content of the right side bar. </value>
        public object RightSideBarContent
        {
            get { return GetValue(RightSideBarContentProperty); }
            set { SetValue(RightSideBarContentProperty, value); }
        }

        /// <summary>   Gets or sets the width of the side bar. </summary>
        /// <value> The width of the side bar. </value>
        public double SideBarWidth
        {
            // The cast is valid because the property is registered as double with a double
            // default, so GetValue never returns null here.
            get { return (double)GetValue(SideBarWidthProperty); }
            set { SetValue(SideBarWidthProperty, value); }
        }
    }
}
