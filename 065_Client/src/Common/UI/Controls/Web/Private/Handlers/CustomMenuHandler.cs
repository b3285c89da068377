/*
 * Filters the WebView2 context menu. When the menu is disabled, marking the request handled
 * suppresses it entirely. Otherwise entries named in a fixed block list are removed from the menu
 * and its submenus before display.
 */
using System.Collections.Generic;

namespace Client.Common.UI.Controls.Web.Private.Handlers
{
    using Microsoft.Web.WebView2.Core;

    public class CustomMenuHandler : ICustomMenuHandler
    {
        /// <summary>
        /// Names are matched ordinally, so they must equal WebView2's item names exactly, including
        /// case.
        /// </summary>
        private static readonly HashSet<string> BlockedMenuItems = new HashSet<string>(System.StringComparer.Ordinal)
        {
            "inspectElement",
            "openLinkInNewWindow",
            "openLinkInNewTab",
            "saveAs",
            "savePage"
        };

        public bool IsContextMenuEnabled { get; set; }

        public void HandleContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs args)
        {
            if (!this.IsContextMenuEnabled)
            {
                args.Handled = true;
                return;
            }

            RemoveBlockedItems(args.MenuItems);
        }

        private static void RemoveBlockedItems(IList<CoreWebView2ContextMenuItem> items)
        {
            // Iterates backwards so RemoveAt does not shift indices still to be visited; a blocked
            // parent is removed with its children, so it is never descended into.
            for (var i = items.Count - 1; i >= 0; i--)
            {
                if (BlockedMenuItems.Contains(items[i].Name))
                {
                    items.RemoveAt(i);
                }
                else if (items[i].Children?.Count > 0)
                {
                    RemoveBlockedItems(items[i].Children);
                }
            }
        }
    }
}
