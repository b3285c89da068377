using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Client.Management.SessionInitiationProtocol.TableGuiTypes;

/// <summary>
/// A class for setting up <see cref="GridViewColumn"/>'s based on a shared setup.
/// </summary>
public class TableColumnManager
{
	/// <summary>
	/// When false, every cell produced here is black regardless of what the caller asks for.
	/// </summary>
	private readonly bool enableLight;

	/// <summary>
	/// Creates a new instance of the class <see cref="TableColumnManager"/>.
	/// </summary>
	/// <param name="columnIndex">The column index for the <see cref="GridViewColumn"/>.</param>
	/// <param name="header">The header for the <see cref="GridViewColumn"/>.</param>
	/// <param name="defaultWidth">The default width for the <see cref="GridViewColumn"/>.</param>
	/// <param name="enableLight">If the <see cref="CellViewWithGrayOutOption"/> should ever be light or if it should always be black.</param>
	public TableColumnManager(int columnIndex, object header, int defaultWidth, bool enableLight = true)
	{
		GridViewColumn = new GridViewColumn
		{
			Header = header,
			Width = defaultWidth,
			CellTemplate = GetDataTemplateForColumn(columnIndex)
		};
		this.enableLight = enableLight;
	}

	/// <summary>
	/// Gets the <see cref="GridViewColumn"/> to add to a <see cref="GridView"/> when wanting to show the columns.
	/// </summary>
	public GridViewColumn GridViewColumn { get; }

	/// <summary>
	/// Provides instances of <see cref="CellViewWithGrayOutOption"/> to store as items of <see cref="GridView"/>'s and show as grid cells.
	/// Disables the gray out if the <see cref="TableColumnManager"/> was constructed with <see cref="enableLight"/> false.
	/// </summary>
	/// <param name="cellText">The text to show for the given cell.</param>
	/// <param name="makeLightIfEnabled">If the class has been constructed with <see cref="enableLight"/> that will be overridden into false.</param>
	public CellViewWithGrayOutOption GetCellViewWithGrayOutOption(string cellText, bool makeLightIfEnabled)
	{
		// A cell is light only if both this manager allows it and the caller requests it.
		return new CellViewWithGrayOutOption(cellText, enableLight && makeLightIfEnabled);
	}

	/// <summary>
	/// Create template for the view of a table cell.
	/// </summary>
	/// <param name="columnIndex">The index of the column to show the cell.</param>
	private static DataTemplate GetDataTemplateForColumn(int columnIndex)
	{
		DataTemplate dataTemplate = new DataTemplate();
		FrameworkElementFactory frameworkElementFactory = (dataTemplate.VisualTree = new FrameworkElementFactory(typeof(TextBlock)));
		// The path indexes into the row item, so each row must be an indexable list with an
		// element at columnIndex that exposes Text and ColorBrush.
		Binding textBinding = new Binding("[" + columnIndex + "].Text");
		Binding colorBrushBinding = new Binding("[" + columnIndex + "].ColorBrush");
		frameworkElementFactory.SetBinding(TextBlock.TextProperty, textBinding);
		frameworkElementFactory.SetBinding(TextBlock.ForegroundProperty, colorBrushBinding);
		return dataTemplate;
	}
}
