/*
 * A 3-unit-wide Border stretched down the left side of its slot, with only its left corners
 * rounded; the -20 margin on every side lets it reach past that slot.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls
{
    internal sealed class EventColorIndicator : Border
    {
        public EventColorIndicator()
        {
            Margin = new Thickness(-20);
            CornerRadius = new CornerRadius(3, 0, 0, 3);
            Width = 3;
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Left;
        }
    }
}
