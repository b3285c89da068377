/*
 * Contract to keep one visual behind another, with start, stop and an immediate force.
 */
using System.Windows;
using System.Windows.Media;

namespace Client.Common.RenderWindow.Private
{
    public interface IZOrderService
    {
        void StartAssuringZOrder(Visual back, Visual front);
        void StopAssuringZOrder();
        void ForceZOrder();
    }
}
