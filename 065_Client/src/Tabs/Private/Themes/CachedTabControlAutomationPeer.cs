/*
 * Automation peer for the cached tab control that reports the standard tab children plus the
 * children of the navigation presenter and of the selected content presenter. UI automation
 * clients thus see the content the cached control hosts. If the owner is not a CachedTabControl,
 * only the base children are returned.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Client.Tabs.Private.CachedTabControls;

namespace Client.Tabs.Private.Themes
{
  internal class CachedTabControlAutomationPeer : TabControlAutomationPeer
  {
    public CachedTabControlAutomationPeer(TabControl owner)
        : base(owner)
    {
    }

    protected override string GetClassNameCore()
    {
      return "CachedTabControl";
    }

    /// <summary>
    /// Appends navigation children first, then selected-content children; a null base list is
    /// replaced by the first non-null list found.
    /// </summary>
    protected override List<AutomationPeer> GetChildrenCore()
    {
      List<AutomationPeer> children = base.GetChildrenCore();

      var cachedTabControl = (Owner as CachedTabControl);
      if(cachedTabControl == null)
        return children;

      ContentPresenter navigationContentPresenter = cachedTabControl.NavigationContentPresenter;

      if(navigationContentPresenter != null)
      {
        // A fresh peer is created on each call only to collect the presenter's children; the
        // presenter itself is not listed.
        var nameContentPresenterAutomationPeer = new FrameworkElementAutomationPeer(navigationContentPresenter);
        List<AutomationPeer> namePresenters = nameContentPresenterAutomationPeer.GetChildren();
        if(namePresenters != null)
        {
          if(children == null)
            children = namePresenters;
          else
            children.AddRange(namePresenters);
        }
      }

      ContentPresenter selectedContentPresenter = cachedTabControl.GetSelectedContentPresenter();
      if(selectedContentPresenter != null)
      {
        var contentPresenterAutomationPeer = new FrameworkElementAutomationPeer(selectedContentPresenter);
        List<AutomationPeer> presenters = contentPresenterAutomationPeer.GetChildren();
        if(presenters != null)
        {
          if(children == null)
            children = presenters;
          else
            children.AddRange(presenters);
        }
      }

      return children;
    }
  }
}
