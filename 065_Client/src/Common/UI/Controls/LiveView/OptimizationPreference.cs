/*
 * Whether live view should favor lower bandwidth, higher quality, or neither.
 */
namespace Client.Common.UI.Controls.LiveView {
    using System.Windows;
    using System.Windows.Controls;
    using Telvonex.DependencyInjection;

    public enum OptimizationPreference {
        Undefined = 0,
        Bandwidth = 1,
        Quality = 2,
    }
}
