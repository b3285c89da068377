/*
 * Builds one GridViewColumn whose cells bind by index into each row, and produces the
 * CellViewWithGrayOutOption values those bindings read. Rows must therefore expose an indexer that
 * returns, at this column's index, an object with Text and ColorBrush properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Client.Management.DeviceCredentials.Shared.Wizard
{
    class TableColumnManager
    {
		private readonly Func<object, string> cellTextFunction;
		private readonly bool enableLight;

		public TableColumnManager(int columnIndex, object header, int defaultWidth, Func<object, string> cellTextFunction, bool enableLight = true)
		{
			this.GridViewColumn = new GridViewColumn
			{
				Header = header,
				Width = defaultWidth,
				CellTemplate = GetDataTemplateForColumn(columnIndex),
			};
			this.cellTextFunction = cellTextFunction;
			this.enableLight = enableLight;
		}

		public GridViewColumn GridViewColumn { get; }

		public CellViewWithGrayOutOption GetCellViewWithGrayOutOption(object[] cellTextSourceObjects, bool makeLightIfEnabled)
		{
			// Tries each source object in order and keeps the first non-null text. If every call
			// returns null, or the array is empty, the cell shows an empty string.
			string text = null;
			foreach (object obj in cellTextSourceObjects)
			{
				text = this.cellTextFunction(obj);
				if (text != null)
				{
					break;
				}
			}
			text = text ?? "";
			return GetCellViewWithGrayOutOption(text, makeLightIfEnabled);
		}

		public CellViewWithGrayOutOption GetCellViewWithGrayOutOption(string cellText, bool makeLightIfEnabled)
		{
			// Gray text needs both the column to allow it and the caller to ask for it; a column
			// built with enableLight false always shows black.
			return new CellViewWithGrayOutOption(cellText, this.enableLight && makeLightIfEnabled);
		}

		private static DataTemplate GetDataTemplateForColumn(int columnIndex)
		{
            var template = new DataTemplate();
            var factory = new FrameworkElementFactory(typeof(TextBlock));
            template.VisualTree = factory;
			// The paths index the row by columnIndex, so column 2 reads row[2].Text and
			// row[2].ColorBrush.
			var textBinder = new Binding($"[{columnIndex}].Text");
			var colorBinder = new Binding($"[{columnIndex}].ColorBrush");
            factory.SetBinding(TextBlock.TextProperty, textBinder);
            factory.SetBinding(TextBlock.ForegroundProperty, colorBinder);
            return template;
        }

	}
}
