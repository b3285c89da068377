/*
 * Code-behind for a WPF control that adds a ServerSelectionVisibility dependency property. It
 * defaults to Visible, so a hosting view can bind or set it to hide the server selection area.
 */
using System.Windows;
namespace Client.Configuration.Server.Components;

public partial class ComponentInstallControl
{
    public static readonly DependencyProperty ServerSelectionVisibilityProperty =
        DependencyProperty.Register(
            nameof(ServerSelectionVisibility),
            typeof(Visibility),
            typeof(ComponentInstallControl),
            new PropertyMetadata(Visibility.Visible));
    public ComponentInstallControl()
    {
        InitializeComponent();
    }

    public Visibility ServerSelectionVisibility
    {
        get => (Visibility)GetValue(ServerSelectionVisibilityProperty);
        set => SetValue(ServerSelectionVisibilityProperty, value);
    }
}
