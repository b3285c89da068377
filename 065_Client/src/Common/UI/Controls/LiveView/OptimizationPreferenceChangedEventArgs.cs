namespace Client.Common.UI.Controls.LiveView
{
    using System;

    /// <summary>
    /// The optimization preference now active.
    /// </summary>
    public class OptimizationPreferenceChangedEventArgs : EventArgs
    {
        public OptimizationPreferenceChangedEventArgs(OptimizationPreference optimizationPreference)
        {
            OptimizationPreference = optimizationPreference;
        }

        public OptimizationPreference OptimizationPreference { get; }
    }
}
