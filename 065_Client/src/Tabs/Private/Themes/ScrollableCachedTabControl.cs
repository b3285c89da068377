/*
 * Scrollable variant of the cached tab control, plus its automation peer and a style key holder.
 * The control finds its add-tab button in the template during OnApplyTemplate, and the peer then
 * lists that button after the children reported by the base peer. Dependency properties expose
 * new-tab data, full-screen and drop-area flags, and navigation content for template binding.
 * Ctrl+Left and Ctrl+Right are swallowed before the base tab control sees them.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Client.Tabs.Private.CachedTabControls;

namespace Client.Tabs.Private.Themes
{
  internal static class TabStyles
  {
    /// <summary>
    /// Gets the key to the normal (non scrollable) tab control style.
    /// </summary>
    public static string TabControlStyle
    {
      get { return "TelvonexTabControlStyle"; }
    }
  }

  internal class ScrollableCachedTabControlAutomationPeer : CachedTabControlAutomationPeer
  {
    public ScrollableCachedTabControlAutomationPeer(TabControl owner)
      : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
      return "ScrollableCachedTabControl";
    }

    protected override System.Collections.Generic.List<AutomationPeer> GetChildrenCore()
    {
      // Starts from the navigation and selected-content children gathered by
      // CachedTabControlAutomationPeer.
      var children = base.GetChildrenCore();

      var cachedTabControl = (Owner as ScrollableCachedTabControl);
      if(cachedTabControl == null)
        return children;

      // add children specific to this type of control
      if(cachedTabControl.AddTabButton != null)
      {
        // Reached only after OnApplyTemplate found the template part; the button is appended last,
        // after all base children.
        var addTabButtonAutomationPeer = new FrameworkElementAutomationPeer(cachedTabControl.AddTabButton);
        // The base peer can return null, so a list is created to hold the single button peer.
        if(children == null)
          children = new System.Collections.Generic.List<AutomationPeer>();
        children.Add(addTabButtonAutomationPeer);
      }

      return children;
    }
  }

  /// <summary>
  /// Names the template parts the template should supply for navigation content and the add-tab
  /// button.
  /// </summary>
  [TemplatePart(Name = "NavigationContentPresenter", Type = typeof(ContentPresenter))]
  [TemplatePart(Name = "AddNewTab", Type = typeof(Button))]
  internal class ScrollableCachedTabControl : CachedTabControl
  {
    public static readonly DependencyProperty NewTabDataProperty = 
      DependencyProperty.Register("NewTabData", typeof(INewTabData), typeof(ScrollableCachedTabControl));

    public static readonly DependencyProperty IsInFullScreenProperty =
      DependencyProperty.Register("IsInFullScreen", typeof(bool), typeof(ScrollableCachedTabControl));

    public static readonly DependencyProperty IsShowingDropAreasProperty =
      DependencyProperty.Register("IsShowingDropAreas", typeof(bool), typeof(ScrollableCachedTabControl));

    public static readonly DependencyProperty NavigationContentProperty =
      DependencyProperty.Register("NavigationContent", typeof(object), typeof(ScrollableCachedTabControl));

    public INewTabData NewTabData
    {
      get { return (INewTabData)GetValue(NewTabDataProperty); }
      set { SetValue(NewTabDataProperty, value); }
    }

    public bool IsInFullScreen
    {
      get{ return (bool) GetValue(IsInFullScreenProperty);}
      set{ SetValue(IsInFullScreenProperty, value);}
    }

    public bool IsShowingDropAreas
    {
      get{ return (bool) GetValue(IsShowingDropAreasProperty);}
      set{ SetValue(IsShowingDropAreasProperty, value);}
    }

    /// <summary>
    /// Gets or sets the navigation content.
    /// </summary>
    public object NavigationContent
    {
      get { return GetValue(NavigationContentProperty); }
      set { SetValue(NavigationContentProperty, value); }
    }

    /// <summary>
    /// Set from the template in OnApplyTemplate; it is null if the template lacks an AddNewTab
    /// element that is a ToggleButton.
    /// </summary>
    internal ToggleButton AddTabButton { get; private set; }

    /// <summary>
    /// Applies a template to this control.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      AddTabButton = GetTemplateChild("AddNewTab") as ToggleButton;
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new ScrollableCachedTabControlAutomationPeer(this);
    }

    /// <summary>
    /// Only Control alone counts: Ctrl+Left or Ctrl+Right is marked handled and skips the base,
    /// while Ctrl+Shift+Left or a plain arrow reaches the base as usual.
    /// </summary>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      if(e.Key == Key.Left || e.Key == Key.Right)
      {
        if(Keyboard.Modifiers == ModifierKeys.Control)
        {
          e.Handled = true;
          return;
        }
      }
      base.OnPreviewKeyDown(e);
    }
  }
}
