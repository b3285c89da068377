/*
 * Templated control with no logic; the static constructor keys its default style to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Add.Sequence.Private
{
	public class EditSequenceView : Control
	{
		static EditSequenceView()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof (EditSequenceView), new FrameworkPropertyMetadata(typeof (EditSequenceView)));
		}
	}
}
