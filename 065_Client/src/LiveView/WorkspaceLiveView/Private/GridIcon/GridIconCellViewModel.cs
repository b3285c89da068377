/*
 * Exposes a grid layout item's position and size as read-only Row, Column, RowSpan and ColumnSpan
 * values for a grid icon cell, mapping Height to RowSpan and Width to ColumnSpan.
 */
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;

namespace Client.LiveView.WorkspaceLiveView.Private.GridIcon
{
	public class GridIconCellViewModel : ViewModelBase
	{
		private readonly GridLayoutItem gridLayoutItem;

		public GridIconCellViewModel(GridLayoutItem gridLayoutItem)
		{
			this.gridLayoutItem = gridLayoutItem;
		}

		public int Row
		{
			get { return gridLayoutItem.Row; }
		}

		public int Column
		{
			get { return gridLayoutItem.Column; }
		}

		public int RowSpan
		{
			get { return gridLayoutItem.Height; }
		}

		public int ColumnSpan
		{
			get { return gridLayoutItem.Width; }
		}
	}
}
