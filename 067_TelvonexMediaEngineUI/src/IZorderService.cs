/*
 * Declares starting, stopping or forcing once the stacking of a back and a front visual, using one
 * of three Zorder levels.
 */
using System.Windows;
using System.Windows.Media;

namespace Telvonex.MediaEngine.UI
{
    public interface IZorderService
    {
        void StartAssuringZorder(Visual back, Visual front, Zorder order);
        void StopAssuringZorder();
        void ForceZorder();
    }

    public enum Zorder
    {
        Background,
        Middle,
        Front
    }
}
