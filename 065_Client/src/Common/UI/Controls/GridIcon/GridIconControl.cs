/*
 * An empty WPF control type that adds nothing to Control.
 */
using System.Windows.Controls;

namespace Client.Common.UI.Controls.GridIcon
{
    public class GridIconControl : Control
    {
    }
}
