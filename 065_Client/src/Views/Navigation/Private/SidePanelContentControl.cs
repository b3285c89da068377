/*
 * A ContentControl that adds a bindable IsExpanded flag, defaulting to false. Its static
 * constructor makes WPF look up the default style keyed by this type instead of by ContentControl.
 */
namespace Client.Views.Navigation.Private
{
  using System.Windows;
  using System.Windows.Controls;

  internal class SidePanelContentControl : ContentControl
  {
    public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(SidePanelContentControl));

    static SidePanelContentControl()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(SidePanelContentControl), new FrameworkPropertyMetadata(typeof(SidePanelContentControl)));
    }

    public bool IsExpanded
    {
      get { return (bool)this.GetValue(IsExpandedProperty); }
      set { this.SetValue(IsExpandedProperty, value); }
    }
  }
}
