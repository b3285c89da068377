/*
 * A ToggleButton that requires a Grid named PART_Thumb in its template and controls when thumb
 * movement may animate. When the template is applied in a checked or indeterminate state, the
 * thumb is placed at offset 16 and animation is enabled at once. When it is unchecked, animation
 * stays off until the first Checked event, which places the thumb and then enables animation. Its
 * automation peer exposes the Toggle pattern and reports itself as a Button.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telvonex.UI.Components.Controls;

[TemplatePart(Name = "PART_Thumb", Type = typeof(Grid))]
public class ToggleSwitch : ToggleButton
{
  /// <summary>
  /// Has no default metadata, so it starts false; OnApplyTemplate sets it either way.
  /// </summary>
  public static readonly DependencyProperty ShouldAnimateToggleProperty =
    DependencyProperty.Register(nameof(ShouldAnimateToggle), typeof(bool), typeof(ToggleSwitch));

  private Grid? thumb;

  static ToggleSwitch()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch),
      new FrameworkPropertyMetadata(typeof(ToggleSwitch)));
  }

  public bool ShouldAnimateToggle
  {
    get => (bool) GetValue(ShouldAnimateToggleProperty);
    set => SetValue(ShouldAnimateToggleProperty, value);
  }

  public override void OnApplyTemplate()
  {
    base.OnApplyTemplate();

    // A missing or non-Grid PART_Thumb throws, so a template without this part cannot be applied.
    thumb = GetTemplateChild("PART_Thumb") as Grid;

    if (thumb == null)
    {
      throw new InvalidOperationException("Failed to apply template for ToggleSwitch.");
    }

    // Both true and null take this branch, so an indeterminate switch also starts with the thumb
    // at 16.
    if (this.IsChecked != false)
    {
      Canvas.SetLeft(thumb, 16.0);
      ShouldAnimateToggle = true;
    }
    else
    {
      ShouldAnimateToggle = false;
      Checked += OnChecked;
    }
  }

  private void OnChecked(object sender, RoutedEventArgs e)
  {
    // While animation is still off, the thumb jumps to 16. Animation is then enabled and the
    // handler unsubscribes, so this runs only for the first check.
    if (!ShouldAnimateToggle)
    {
      Canvas.SetLeft(thumb, 16.0);
    }

    ShouldAnimateToggle = true;
    Checked -= OnChecked;
  }

  protected override AutomationPeer? OnCreateAutomationPeer()
  {
    return new ToggleSwitchAutomationPeer(this);
  }

  class ToggleSwitchAutomationPeer : ButtonBaseAutomationPeer, IToggleProvider
  {
    public ToggleSwitchAutomationPeer(ToggleSwitch owner)
      : base(owner)
    {
    }

    /// <summary>
    /// Maps null to Indeterminate, false to Off and true to On.
    /// </summary>
    private static System.Windows.Automation.ToggleState ConvertToToggleState(bool? value)
    {
      if (!value.HasValue)
        return System.Windows.Automation.ToggleState.Indeterminate;
      return !value.Value ? System.Windows.Automation.ToggleState.Off : System.Windows.Automation.ToggleState.On;
    }

    public System.Windows.Automation.ToggleState ToggleState => ConvertToToggleState(((ToggleSwitch) Owner).IsChecked);

    public override object GetPattern(PatternInterface patternInterface)
    {
      if (patternInterface == PatternInterface.Toggle)
        return this;
      return base.GetPattern(patternInterface);
    }

    /// <summary>
    /// A disabled owner throws ElementNotEnabledException. Otherwise the toggle goes through
    /// OnClick, the same path as a user click.
    /// </summary>
    public void Toggle()
    {
      if (!IsEnabled())
        throw new ElementNotEnabledException();
      ((ToggleSwitch) Owner).OnClick();
    }

    /// <summary>
    /// Automation clients see the class name Button, not ToggleSwitch.
    /// </summary>
    protected override string GetClassNameCore()
    {
      return nameof(Button);
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
      return AutomationControlType.Button;
    }
  }
}
