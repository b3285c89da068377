/*
 * Backs a web page item placed on a map and supplies its on-screen control menu items and
 * responses from a service built for the parent map and the page. While loaded with a page ID, it
 * listens to the service's events and runs the service. Menu updates replace the item's list, and
 * responses go to the parent map's on-screen control window.
 */
namespace Client.Views.Map.Web
{
    using System;
    using System.Collections.Generic;

    using Telvonex.Core.Logging;

    using Client.Common.Cache.WebPageFeatures.Data;
    using Client.Common.Extensions.System.Threading;
    using Client.Common.UI;
    using Client.Views.Data;
    using Client.Views.OnScreenControl;

    public class WebMapItemViewModel : MapItemViewBase
    {
        private readonly IOnScreenControlWebMapItemService onScreenControlWebMapItemService;

        public WebMapItemViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId, Func<MapViewModel, WebPageId, IOnScreenControlWebMapItemService> onScreenControlWebMapItemServiceProvider)
            : base(layoutItem, parent, tabId)
        {
            // WebPageId is read at construction and may be null; in that case OnLoaded never
            // starts the service. A parent that is not a MapViewModel is passed as null.
            this.onScreenControlWebMapItemService = onScreenControlWebMapItemServiceProvider(parent as MapViewModel, WebPageId);
        }

        public override string TelemetryName => Client.Common.Telemetering.UserInteractionTelemetryResources.WebPage;

        public WebpageViewFrame ViewFrame => LayoutItem?.ViewFrame as WebpageViewFrame;

        public WebPageId WebPageId
        {
            get
            {
                // Null when there is no WebpageViewFrame or it has no page ID; otherwise each read
                // returns a new WebPageId built from the page ID and the frame's server ID.
                if (ViewFrame?.WebPageId == null)
                {
                    return null;
                }

                return new WebPageId(ViewFrame.WebPageId.Value, ViewFrame.ServerId);
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Without a page ID the service is neither subscribed to nor started; OnUnloaded makes
            // the same check, so stopping mirrors starting.
            if (this.WebPageId != null)
            {
                this.onScreenControlWebMapItemService.MenuItemsUpdated += this.OnMenuItemsUpdated;
                this.onScreenControlWebMapItemService.ResponseRetrieved += this.OnResponseRetrieved;

                this.onScreenControlWebMapItemService.Start();
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            if (this.WebPageId != null)
            {
                this.onScreenControlWebMapItemService.MenuItemsUpdated -= this.OnMenuItemsUpdated;
                this.onScreenControlWebMapItemService.ResponseRetrieved -= this.OnResponseRetrieved;

                this.onScreenControlWebMapItemService.Stop();
            }
        }

        private void OnMenuItemsUpdated(object sender, EventArgs e)
        {
            IList<MenuItemViewModel> updatedMenuItems = this.onScreenControlWebMapItemService.GetMenuItems();

            // Clearing and refilling run together inside one SyncLock.Write call, so the list is
            // rebuilt as a single locked step.
            this.MenuItems.SyncLock.Write(() =>
            {
                this.MenuItems.Clear();
                this.MenuItems.AddRange(updatedMenuItems);
            });
        }

        /// <summary>
        /// Does nothing when the parent is not a MapViewModel or has no on-screen control window
        /// model.
        /// </summary>
        private void OnResponseRetrieved(object sender, OnScreenControlResponseEventArgs e)
        {
            (this.Parent as MapViewModel)?.OnScreenControlWindowViewModel?.AddResponse(e.Response);
        }
    }
}
