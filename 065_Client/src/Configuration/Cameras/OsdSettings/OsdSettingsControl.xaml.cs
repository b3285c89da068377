/*
 * Code-behind for a control that derives IsEditMenuVisible as IsEditingOsd AND
 * IsOverlaySettingsAvailable. Both inputs share one change callback that recomputes the flag, and
 * the constructor computes it once.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.OsdSettings;

public partial class OsdSettingsControl : UserControl
{
    public static readonly DependencyProperty IsEditingOsdProperty = DependencyProperty.Register(
        nameof(IsEditingOsd), typeof(bool), typeof(OsdSettingsControl),
        new PropertyMetadata(false, OnVisibilityInputChanged));

    public static readonly DependencyProperty IsOverlaySettingsAvailableProperty = DependencyProperty.Register(
        nameof(IsOverlaySettingsAvailable), typeof(bool), typeof(OsdSettingsControl),
        new PropertyMetadata(true, OnVisibilityInputChanged));

    /// <summary>
    /// Its wrapper has only a getter, and in this code its value is written only by
    /// UpdateIsEditMenuVisible, so bindings should read it rather than set it.
    /// </summary>
    public static readonly DependencyProperty IsEditMenuVisibleProperty = DependencyProperty.Register(
        nameof(IsEditMenuVisible), typeof(bool), typeof(OsdSettingsControl), new PropertyMetadata(false));

    public OsdSettingsControl()
    {
        InitializeComponent();
        // Needed because change callbacks do not fire for default values: with the defaults false
        // and true, this sets the flag to false.
        UpdateIsEditMenuVisible();
    }

    public bool IsEditingOsd
    {
        get => (bool)GetValue(IsEditingOsdProperty);
        set => SetValue(IsEditingOsdProperty, value);
    }

    public bool IsOverlaySettingsAvailable
    {
        get => (bool)GetValue(IsOverlaySettingsAvailableProperty);
        set => SetValue(IsOverlaySettingsAvailableProperty, value);
    }

    public bool IsEditMenuVisible => (bool)GetValue(IsEditMenuVisibleProperty);

    private static void OnVisibilityInputChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        ((OsdSettingsControl)dependencyObject).UpdateIsEditMenuVisible();
    }

    private void UpdateIsEditMenuVisible()
    {
        // For example, IsEditingOsd true with IsOverlaySettingsAvailable false gives false, so the
        // edit menu stays hidden until both inputs are true.
        SetValue(IsEditMenuVisibleProperty, IsEditingOsd && IsOverlaySettingsAvailable);
    }
}
