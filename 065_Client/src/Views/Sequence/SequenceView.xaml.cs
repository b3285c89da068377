/*
 * A code-free WPF control; the static constructor makes it take the theme style keyed to its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Sequence
{
    public class SequenceView : Control
    {
        static SequenceView() => DefaultStyleKeyProperty.OverrideMetadata(typeof(SequenceView), new FrameworkPropertyMetadata(typeof(SequenceView)));
    }
}
