/*
 * Defines a templated progress control with two settings: a dot size that defaults to 6 and a high
 * frame rate flag that defaults to off. The class itself never reads either setting. Its static
 * constructor keys the default style to this type and removes the control from tab navigation. A
 * custom automation peer reports the class name ProgressRing and supplies a fallback automation
 * id.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public class ProgressRing : Control
{
  /// <summary>
  /// The default of 6 is larger than the 4 used by ProgressIndicator.
  /// </summary>
  public static readonly DependencyProperty DotSizeProperty =
    DependencyProperty.Register(
      nameof(DotSize),
      typeof(double),
      typeof(ProgressRing),
      new PropertyMetadata(6D));

  public static readonly DependencyProperty EnableHighFrameRateProperty =
    DependencyProperty.Register(
      nameof(EnableHighFrameRate),
      typeof(bool),
      typeof(ProgressRing),
      new PropertyMetadata(false));

  public double DotSize
  {
    get => (double) GetValue(DotSizeProperty);
    set => SetValue(DotSizeProperty, value);
  }

  public bool EnableHighFrameRate
  {
    get => (bool) GetValue(EnableHighFrameRateProperty);
    set => SetValue(EnableHighFrameRateProperty, value);
  }

  protected override AutomationPeer? OnCreateAutomationPeer()
  {
    return new ProgressRingAutomationPeer(this);
  }

  static ProgressRing()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressRing), new FrameworkPropertyMetadata(typeof(ProgressRing)));
    // Overrides the inherited IsTabStop default so that keyboard focus skips the ring.
    IsTabStopProperty.OverrideMetadata(typeof(ProgressRing), new FrameworkPropertyMetadata(false));
  }

  private class ProgressRingAutomationPeer : FrameworkElementAutomationPeer
  {
    public ProgressRingAutomationPeer(FrameworkElement owner)
      : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
      return nameof(ProgressRing);
    }

    /// <summary>
    /// An id set through AutomationProperties wins. Null, empty or whitespace ids fall back to
    /// "progress_ring".
    /// </summary>
    protected override string GetAutomationIdCore()
    {
      var automationId = AutomationProperties.GetAutomationId(Owner);

      if (string.IsNullOrWhiteSpace(automationId))
      {
        return "progress_ring";
      }

      return automationId;
    }
  }
}
