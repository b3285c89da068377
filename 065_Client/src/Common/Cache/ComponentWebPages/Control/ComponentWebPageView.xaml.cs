/*
 * Code-behind for the component web page control; it exposes one bindable property that lets the
 * host show or hide the server selection area.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.Cache.ComponentWebPages.Control;

public partial class ComponentWebPageView : UserControl
{
    /// <summary>
    /// The default is Visible, so the server selection stays shown unless a host binds or sets this
    /// property.
    /// </summary>
    public static readonly DependencyProperty ServerSelectionVisibilityProperty =
        DependencyProperty.Register(nameof(ServerSelectionVisibility), typeof(Visibility),
            typeof(ComponentWebPageView), new PropertyMetadata(Visibility.Visible));

    public ComponentWebPageView()
    {
        InitializeComponent();
    }

    public Visibility ServerSelectionVisibility
    {
        get => (Visibility)GetValue(ServerSelectionVisibilityProperty);
        set => SetValue(ServerSelectionVisibilityProperty, value);
    }
}
