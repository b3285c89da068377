/*
 * Defines a templated progress control with two settings: a dot size that defaults to 4 and a high
 * frame rate flag that defaults to off. The class itself never reads either setting. Its static
 * constructor keys the default style to this type and removes the control from tab navigation. A
 * custom automation peer reports the class name ProgressIndicator and supplies a fallback
 * automation id.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls;

public class ProgressIndicator : Control
{
  public static readonly DependencyProperty DotSizeProperty =
    DependencyProperty.Register(
      nameof(DotSize),
      typeof(double),
      typeof(ProgressIndicator),
      new PropertyMetadata(4D));

  /// <summary>
  /// Defaults to false; no callback reacts to changes.
  /// </summary>
  public static readonly DependencyProperty EnableHighFrameRateProperty =
    DependencyProperty.Register(
      nameof(EnableHighFrameRate),
      typeof(bool),
      typeof(ProgressIndicator),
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
    return new ProgressIndicatorAutomationPeer(this);
  }

  static ProgressIndicator()
  {
    DefaultStyleKeyProperty.OverrideMetadata(
      typeof(ProgressIndicator),
      new FrameworkPropertyMetadata(typeof(ProgressIndicator)));

    // Overrides the inherited IsTabStop default so that keyboard focus skips the indicator.
    IsTabStopProperty.OverrideMetadata(
      typeof(ProgressIndicator),
      new FrameworkPropertyMetadata(false));
  }

  private class ProgressIndicatorAutomationPeer : FrameworkElementAutomationPeer
  {
    public ProgressIndicatorAutomationPeer(FrameworkElement owner)
      : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
      return nameof(ProgressIndicator);
    }

    /// <summary>
    /// An id set through AutomationProperties wins. Null, empty or whitespace ids fall back to
    /// "progress_indicator", so an automation id is always available.
    /// </summary>
    protected override string GetAutomationIdCore()
    {
      var automationId = AutomationProperties.GetAutomationId(Owner);
      if (string.IsNullOrWhiteSpace(automationId))
        return "progress_indicator";

      return automationId;
    }
  }
}
