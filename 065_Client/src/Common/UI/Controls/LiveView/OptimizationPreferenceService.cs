/*
 * Holds the live-view optimization preference in memory and announces changes to it. The value
 * starts from the user settings. The setter updates the field, raises OptimizationChanged and then
 * writes the value back to settings. OptimizationPreferenceFromSettings reads the stored setting
 * directly instead of the in-memory value.
 */
namespace Client.Common.UI.Controls.LiveView
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Client.LiveView.Settings;
    using Client.Views.Settings;
    
    [SingleInstance]
    internal class OptimizationPreferenceService : IOptimizationPreferenceService
    {
        public event EventHandler<OptimizationPreferenceChangedEventArgs> OptimizationChanged;

        private readonly ILiveViewUserSettings liveViewUserSettings;

        private OptimizationPreference activeOptimizationPreference;

        public OptimizationPreferenceService(ILiveViewUserSettings liveViewUserSettings)
        {
            this.liveViewUserSettings = liveViewUserSettings;
            this.activeOptimizationPreference = liveViewUserSettings.OptimizationPreference;
        }

        public OptimizationPreference ActiveOptimizationPreference
        {
            get
            {
                // Reading it while it is Undefined fails the assertion. Settings or the setter
                // must supply a real value first.
                Asserter.Requires(activeOptimizationPreference != OptimizationPreference.Undefined, "Undefined optimization preference");

                return activeOptimizationPreference;
            }
            set
            {
                // Assigning the current value again does nothing, so subscribers get no repeat
                // notification and settings are not rewritten.
                if (value != activeOptimizationPreference)
                {
                    activeOptimizationPreference = value;
                    // The event fires before the setting is written, so a handler that reads
                    // OptimizationPreferenceFromSettings still sees the old value.
                    this.RaiseOptimizationChanged();
                    
                    liveViewUserSettings.OptimizationPreference = value;
                }
            }
        }

        public OptimizationPreference OptimizationPreferenceFromSettings
        {
            get
            {
                return liveViewUserSettings.OptimizationPreference;
            }
        }

        private void RaiseOptimizationChanged()
        {
            if (OptimizationChanged != null)
            {
                // The argument is built through the asserting getter, so setting Undefined while a
                // handler is attached fails the assertion.
                OptimizationChanged(this, new OptimizationPreferenceChangedEventArgs(ActiveOptimizationPreference));
            }
        }
    }
}
