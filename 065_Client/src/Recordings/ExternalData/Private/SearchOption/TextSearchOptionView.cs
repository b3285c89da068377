/*
 * Declares a templated control whose static constructor makes it resolve its default style by its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Recordings.ExternalData.Private.SearchOption;

public class TextSearchOptionView : Control
{
	static TextSearchOptionView()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(TextSearchOptionView), new FrameworkPropertyMetadata(typeof(TextSearchOptionView)));
	}
}
