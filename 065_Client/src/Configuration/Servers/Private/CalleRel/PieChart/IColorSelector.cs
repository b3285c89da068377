/*
 * Declares choosing a Brush for an item, given the item and its index.
 */
using System.Windows.Media;

namespace Client.Configuration.Servers.Private.CalleRel.PieChart
{
    public interface IColorSelector
    {
        Brush SelectBrush(object item, int index);
    }
}
