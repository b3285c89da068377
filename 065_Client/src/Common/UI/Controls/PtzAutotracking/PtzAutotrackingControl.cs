/*
 * Lookless WPF control whose static constructor points the default style key at its own type, so
 * the theme style for this type supplies its template.
 */
using System.Windows;
using System.Windows.Controls;
using WindowsClientApi.Common;

namespace Client.Common.UI.Controls.PtzAutotracking
{
    public class PtzAutotrackingControl : Control
    {
        static PtzAutotrackingControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PtzAutotrackingControl), new FrameworkPropertyMetadata(typeof(PtzAutotrackingControl)));
        }
    }
}
