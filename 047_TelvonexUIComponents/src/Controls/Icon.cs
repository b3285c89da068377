/*
 * Defines a templated control for a square icon, with a single Size value that drives both Width
 * and Height. It reports itself to UI Automation as an Image under the class name Icon. Size
 * starts as NaN, and the callback runs only when the value changes, so an unset Size leaves Width
 * and Height on their defaults.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public sealed class Icon : Control
{
  public static readonly DependencyProperty SizeProperty =
    DependencyProperty.Register(nameof(Size), typeof(double), typeof(Icon), new PropertyMetadata(double.NaN, SizeChangedCallback));

  public double Size
  {
    get => (double) this.GetValue(SizeProperty);
    set => SetValue(SizeProperty, value);
  }

  protected override AutomationPeer? OnCreateAutomationPeer()
  {
    return new IconAutomationPeer(this);
  }

  static Icon()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(Icon), new FrameworkPropertyMetadata(typeof(Icon)));
  }

  private class IconAutomationPeer : FrameworkElementAutomationPeer
  {
    public IconAutomationPeer(FrameworkElement owner)
      : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
      return nameof(Icon);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
      return AutomationControlType.Image;
    }
  }

  /// <summary>
  /// Writes the new Size into both dimensions: setting Size to 16 gives Width 16 and Height 16.
  /// </summary>
  private static void SizeChangedCallback(
    DependencyObject d,
    DependencyPropertyChangedEventArgs e)
  {
    var icon = (Icon) d;
    icon.Width = icon.Height = (double) e.NewValue;
  }
}
