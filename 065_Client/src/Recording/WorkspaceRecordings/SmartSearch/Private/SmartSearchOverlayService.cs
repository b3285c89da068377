/*
 * Creates overlay view models through an injected factory and keeps each one it hands out, until
 * RemoveAllOverlays empties the list. A remove-point request goes only to the first overlay whose
 * smart search is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    [SingleInstance]
    public class SmartSearchOverlayService : ISmartSearchOverlayService
    {
        private readonly Func<ISmartSearchOverlayControlViewModel> overlayProvider;

        /// <summary>
        /// Grows with every GetNewOverlay call; only RemoveAllOverlays empties it.
        /// </summary>
        private readonly IList<ISmartSearchOverlayControlViewModel> overlays;

        // Only for DI
        public SmartSearchOverlayService(Func<ISmartSearchOverlayControlViewModel> overlayProvider)
        {
            overlayProvider.RequiresNotNull();

            this.overlayProvider = overlayProvider;
            this.overlays = new List<ISmartSearchOverlayControlViewModel>();
        }

        public ISmartSearchOverlayControlViewModel GetNewOverlay()
        {
            var overlay = this.overlayProvider.Invoke();
            overlays.Add(overlay);
            return overlay;
        }

        public void RemoveAllOverlays()
        {
            this.overlays.Clear();
        }

        public void RemoveSelectedPoint()
        {
            // Only the first enabled overlay is affected. With no enabled overlay, the call does
            // nothing.
            var enabledOverlay = this.overlays.FirstOrDefault(overlay => overlay.IsSmartSearchEnabled);
            if (enabledOverlay != null)
            {
                enabledOverlay.RemoveSelectedPoint();
            }
        }
    }
}
