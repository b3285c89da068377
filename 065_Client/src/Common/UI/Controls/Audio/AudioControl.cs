/*
 * A WPF control whose look comes from the theme style keyed to its type, with one bindable flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Audio
{
	public class AudioControl : Control
	{
		static AudioControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AudioControl), new FrameworkPropertyMetadata(typeof(AudioControl)));
		}

		/// <summary>
		/// The flag defaults to false until a binding or style sets it.
		/// </summary>
		public static readonly DependencyProperty IsOutsideMouseOverProperty =
			DependencyProperty.Register("IsOutsideMouseOver", typeof(bool), typeof(AudioControl),
										new PropertyMetadata(false));

		public bool IsOutsideMouseOver
		{
			get => (bool)GetValue(IsOutsideMouseOverProperty);
			set => SetValue(IsOutsideMouseOverProperty, value);
		}
	}
}
