/*
 * Holds the active live-view optimization preference next to the value from settings, and raises
 * OptimizationChanged for listeners.
 */
namespace Client.Common.UI.Controls.LiveView
{
    using System;

    public interface IOptimizationPreferenceService
    {
        event EventHandler<OptimizationPreferenceChangedEventArgs> OptimizationChanged;

        OptimizationPreference ActiveOptimizationPreference { get; set; }

        OptimizationPreference OptimizationPreferenceFromSettings { get; }
    }
}
