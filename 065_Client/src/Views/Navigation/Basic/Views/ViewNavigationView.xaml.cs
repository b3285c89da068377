/*
 * Pairs a view item with an integer index in an immutable holder, and code-behind for the view
 * navigation control that loads its XAML.
 */
namespace Client.Views.Navigation.Basic.Views
{
    using System.Windows;
    using System.Windows.Controls;

    internal class MoveData
    {
        public MoveData(ViewItemModel item, int index)
        {
            this.Item = item;
            this.Index = index;
        }

        public ViewItemModel Item { get; }

        public int Index { get; }
    }

    public partial class ViewNavigationView : UserControl
    {
        public ViewNavigationView()
        {
            this.InitializeComponent();
        }
    }
}
