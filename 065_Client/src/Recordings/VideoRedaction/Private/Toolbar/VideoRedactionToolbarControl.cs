/*
 * Declares a templated toolbar control with no members of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Recordings.VideoRedaction.Private.Toolbar;

public class VideoRedactionToolbarControl : Control
{
	static VideoRedactionToolbarControl()
	{
		// Registering its own type as default style key makes WPF apply the theme style keyed by
		// this type.
		DefaultStyleKeyProperty.OverrideMetadata(
			typeof(VideoRedactionToolbarControl), new FrameworkPropertyMetadata(typeof(VideoRedactionToolbarControl)));
	}
}
