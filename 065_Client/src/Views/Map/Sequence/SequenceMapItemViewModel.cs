/*
 * Map item view model for a sequence, which reports the Sequence telemetry name.
 */
using System;
using Client.Views.Data;

namespace Client.Views.Map.Sequence
{
    public class SequenceMapItemViewModel : MapItemViewBase
    {
        public SequenceMapItemViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId) : base(layoutItem, parent, tabId)
        {
        }

        public override string TelemetryName => Client.Common.Telemetering.UserInteractionTelemetryResources.Sequence;
    }
}
