using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Client.Management.SessionInitiationProtocol.TableGuiTypes;

/// <summary>
/// A class wrapper for views of cell items with a text and highlightable color.
/// </summary>
public class CellViewWithGrayOutOption
{
	/// <summary>
	/// This value is fixed at construction, so the brush of an instance never changes.
	/// </summary>
	private readonly bool textShouldBeLight;

	/// <summary>
	/// Creates a new instance of the class <see cref="CellViewWithGrayOutOption"/>.
	/// </summary>
	/// <param name="text">The text. This is a public write once parameter for the text.</param>
	/// <param name="textShouldBeLight">If the <see cref="ColorBrush"/> should be light or not.</param>
	public CellViewWithGrayOutOption(string text, bool textShouldBeLight)
	{
		Text = text;
		this.textShouldBeLight = textShouldBeLight;
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	public string Text { get; }

	/// <summary>
	/// Gets the <see cref="SolidColorBrush"/>.
	/// </summary>
	public SolidColorBrush ColorBrush
	{
		get
		{
			// Unlit text is black; lit text is light gray.
			if (!textShouldBeLight)
			{
				return Brushes.Black;
			}
			return Brushes.LightGray;
		}
	}
}
