/*
 * Code-behind for a WPF user control that exposes four layout values as dependency properties, so
 * that its XAML and its hosts can set or bind them: a button size, a button margin and two
 * placement modes for a context menu. No metadata is registered, so each property holds its type's
 * default until a host sets it: 0.0 for the doubles and the zero value of PlacementMode.
 */
namespace Client.Application.ViewNavigation.Private.AddViewButton
{
    using System.Windows;

    public partial class AddViewButtonControl
    {
        public static readonly DependencyProperty ButtonHeightAndWidthProperty =
            DependencyProperty.Register("ButtonHeightAndWidth", typeof(double), typeof(AddViewButtonControl));

        public static readonly DependencyProperty ButtonMarginProperty =
            DependencyProperty.Register("ButtonMargin", typeof(double), typeof(AddViewButtonControl));

        public static readonly DependencyProperty ContextMenuHorizontalPlacementProperty =
            DependencyProperty.Register(
                "ContextMenuHorizontalPlacement",
                typeof(System.Windows.Controls.Primitives.PlacementMode),
                typeof(AddViewButtonControl));

        public static readonly DependencyProperty ContextMenuHorizontalDirectionProperty =
            DependencyProperty.Register(
                "ContextMenuHorizontalDirection",
                typeof(System.Windows.Controls.Primitives.PlacementMode),
                typeof(AddViewButtonControl));

        public AddViewButtonControl()
        {
            // InitializeComponent loads the paired XAML, so it must run before any code touches
            // elements declared there.
            this.InitializeComponent();
        }

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue, and bindings and XAML setters
        /// write to the dependency property directly, so logic added here would be skipped; each
        /// registered name string must match its wrapper's name.
        /// </summary>
        public double ButtonHeightAndWidth
        {
            get => (double)this.GetValue(ButtonHeightAndWidthProperty);
            set => this.SetValue(ButtonHeightAndWidthProperty, value);
        }

        public double ButtonMargin
        {
            get => (double)this.GetValue(ButtonMarginProperty);
            set => this.SetValue(ButtonMarginProperty, value);
        }

        public System.Windows.Controls.Primitives.PlacementMode ContextMenuHorizontalPlacement
        {
            get => (System.Windows.Controls.Primitives.PlacementMode)this.GetValue(ContextMenuHorizontalPlacementProperty);
            set => this.SetValue(ContextMenuHorizontalPlacementProperty, value);
        }

        public System.Windows.Controls.Primitives.PlacementMode ContextMenuHorizontalDirection
        {
            get => (System.Windows.Controls.Primitives.PlacementMode)this.GetValue(ContextMenuHorizontalDirectionProperty);
            set => this.SetValue(ContextMenuHorizontalDirectionProperty, value);
        }
    }
}
