/*
 * Internal settings store for the live-view optimization preference.
 */
namespace Client.Common.UI.Controls.LiveView.Private
{
    using JetBrains.Annotations;

    internal interface ILiveViewSettings
    {
        OptimizationPreference OptimizationPreference { get; set; }
    }
}
