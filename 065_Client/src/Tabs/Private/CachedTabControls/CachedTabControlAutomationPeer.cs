/*
 * Adds to the tab control's automation tree the children of the navigation content presenter,
 * followed by the children of the selected tab's cached presenter. Both are appended after the
 * base peer's children. Presenters of deselected tabs are not reported, and a part is skipped when
 * its presenter or its child list is null.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Client.Tabs.Private.CachedTabControls
{
    internal class CachedTabControlAutomationPeer : TabControlAutomationPeer
    {
        public CachedTabControlAutomationPeer(TabControl owner) : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return "CachedTabControl";
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            var collection = base.GetChildrenCore();

            var cachedTabControl = Owner as CachedTabControl;
            // When the owner is a plain TabControl, only the base children are returned.
            if (cachedTabControl == null) 
            { 
                return collection; 
            }

            var navigationContentPresenter = cachedTabControl.NavigationContentPresenter;
            if (navigationContentPresenter != null)
            {
                var children = new FrameworkElementAutomationPeer(navigationContentPresenter).GetChildren();
                if (children != null)
                {
                    // The base result may be null, in which case the first non-null child list
                    // becomes the collection that later children are added to.
                    if (collection == null)
                    {
                        collection = children;
                    }
                    else
                    {
                        collection.AddRange(children);
                    }
                }
            }

            var contentPresenter = cachedTabControl.GetSelectedContentPresenter();
            if (contentPresenter != null)
            {
                var children = new FrameworkElementAutomationPeer(contentPresenter).GetChildren();
                if (children != null)
                {
                    if (collection == null)
                    {
                        collection = children;
                    }
                    else
                    {
                        collection.AddRange(children);
                    }
                }
            }

            return collection;
        }
    }
}
