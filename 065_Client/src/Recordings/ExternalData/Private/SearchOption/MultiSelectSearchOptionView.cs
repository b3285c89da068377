/*
 * Declares a templated control whose static constructor makes it look up its default style by its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Recordings.ExternalData.Private.SearchOption;

public class MultiSelectSearchOptionView : Control
{
	static MultiSelectSearchOptionView()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectSearchOptionView), new FrameworkPropertyMetadata(typeof(MultiSelectSearchOptionView)));
	}
}
