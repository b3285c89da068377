/*
 * Reports the add-tab button as the last automation child, after everything the cached tab control
 * peer returns.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Client.Tabs.Private.CachedTabControls
{
    internal class ScrollableCachedTabControlAutomationPeer : CachedTabControlAutomationPeer
    {
        public ScrollableCachedTabControlAutomationPeer(TabControl owner) : base(owner)
        {
        }

        protected override string GetClassNameCore() => "ScrollableCachedTabControl";

        protected override List<AutomationPeer> GetChildrenCore()
        {
            var collection = base.GetChildrenCore();
            var scrollableTabControl = Owner as ScrollableCachedTabControl;
            if (scrollableTabControl == null)
            {
                return collection;
            }

            if (scrollableTabControl.AddTabButton != null)
            {
                var peer = new FrameworkElementAutomationPeer(scrollableTabControl.AddTabButton);
                // The base list may be null, and a new list is created so the button is still
                // reported.
                collection = collection ?? new List<AutomationPeer>();
                collection.Add(peer);
            }

            return collection;
        }
    }
}
