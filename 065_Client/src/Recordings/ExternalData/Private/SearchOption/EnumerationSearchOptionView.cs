/*
 * Declares a templated control whose static constructor makes it look up its default style by its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Recordings.ExternalData.Private.SearchOption;

public class EnumerationSearchOptionView : Control
{
	static EnumerationSearchOptionView()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(EnumerationSearchOptionView), new FrameworkPropertyMetadata(typeof(EnumerationSearchOptionView)));
	}
}
