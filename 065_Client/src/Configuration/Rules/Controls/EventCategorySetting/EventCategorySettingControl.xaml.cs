/*
 * Code-behind for a Grid-based control that only loads its XAML and exposes HasFixedComboBoxWidth,
 * a bool dependency property that defaults to true. Nothing in this code passes that value on to
 * EventCategoryComboBox.HasFixedWidth.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.EventCategorySetting;

/// <summary>
/// Interaction logic for EventCategorySettingControl.xaml
/// </summary>
public partial class EventCategorySettingControl : Grid
{
    public static readonly DependencyProperty HasFixedComboBoxWidthProperty = DependencyProperty.Register(
        nameof(HasFixedComboBoxWidth),
        typeof(bool),
        typeof(EventCategorySettingControl),
        new PropertyMetadata(true));

    public EventCategorySettingControl()
    {
        InitializeComponent();
    }

    public bool HasFixedComboBoxWidth
    {
        get => (bool)GetValue(HasFixedComboBoxWidthProperty);
        set => SetValue(HasFixedComboBoxWidthProperty, value);
    }
}
