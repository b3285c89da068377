using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Management.SessionInitiationProtocol.TableGuiTypes;

/// <summary>
///     A class wrapper for items of cells for <see cref="ListView" />'s and <see cref="GridView" />'s.
/// </summary>
public class CellItemSourceTextGrayOut
{
	/// <summary>
	///     Creates a new instance of the class <see cref="CellItemSourceTextGrayOut" />.
	/// </summary>
	/// <param name="text">The text of the cell. This is write once accessed with <see cref="Text" />.</param>
	/// <param name="textShouldBeLight">Initial value of <see cref="TextShouldBeLight" />.</param>
	public CellItemSourceTextGrayOut(string text, bool textShouldBeLight)
	{
		Text = text;
		// This value is mutable, but no change is announced. Views update only when the owning
		// collection is refreshed.
		TextShouldBeLight = textShouldBeLight;
	}

	/// <summary>
	///     Gets or sets whether the <see cref="ColorBrush" /> should be light or not.
	///     The latter would result in that it is black.
	/// </summary>
	public bool TextShouldBeLight { get; set; }

	/// <summary>
	///     Gets the text.
	/// </summary>
	public string Text { get; }

	/// <summary>
	///     Gets the color of the text.
	///     For it to be office style light, that means <see cref="TextShouldBeLight"/> needs to be true.
	/// </summary>
	public SolidColorBrush ColorBrush
	{
		get
		{
			if (!TextShouldBeLight)
			{
				return Brushes.Black;
			}
			return Brushes.LightGray;
		}
	}

	/// <summary>
	/// Get a <see cref="DataTemplate"/> for the given table column index, that shows a cell text with correct gray out respect to the <see cref="CellItemSourceTextGrayOut"/>.
	/// </summary>
	/// <param name="columnIndex">The column index of the table cell.</param>
	public static DataTemplate GetDataTemplateForColumn(int columnIndex)
	{
		DataTemplate dataTemplate = new DataTemplate();
		FrameworkElementFactory frameworkElementFactory = (dataTemplate.VisualTree = new FrameworkElementFactory(typeof(TextBlock)));
		// The binding path assumes rows are indexable collections of this type, one element per
		// column.
		Binding textBinding = new Binding("[" + columnIndex + "].Text");
		Binding colorBrushBinding = new Binding("[" + columnIndex + "].ColorBrush");
		frameworkElementFactory.SetBinding(TextBlock.TextProperty, textBinding);
		frameworkElementFactory.SetBinding(TextBlock.ForegroundProperty, colorBrushBinding);
		return dataTemplate;
	}
}
