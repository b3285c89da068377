/*
 * Declares keeping one visual ordered relative to another until stopped, with ForceZOrder
 * reapplying the order on demand.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Client.Common.RenderWindow
{
    public interface IZOrderService
    {
        void StartAssuringZOrder(Visual back, Visual front, ZOrder order);
        void StopAssuringZOrder();
        void ForceZOrder();
    }
}
