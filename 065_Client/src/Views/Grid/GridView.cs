/*
 * Lookless WPF control whose default style is found by its GridView type key.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Grid
{
    public class GridView : Control
    {
        static GridView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridView), new FrameworkPropertyMetadata(typeof(GridView)));
        }
    }
}
