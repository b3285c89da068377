/*
 * Defines a templated WPF control that exposes link text and a command as dependency properties,
 * so its theme template and XAML callers can bind both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.UI.Controls.ArrowHyperlinkControl
{
	public class ArrowHyperlink : Control
	{
		public static readonly DependencyProperty HyperlinkTextProperty =
			DependencyProperty.Register("HyperlinkText",
				typeof(string),
				typeof(ArrowHyperlink));

		public static readonly DependencyProperty HyperlinkCommandProperty =
			DependencyProperty.Register("HyperlinkCommand",
				typeof(ICommand),
				typeof(ArrowHyperlink));

		/// <summary>
		/// Redirects default style lookup to this type, so the template in the theme resources
		/// applies instead of the plain Control style.
		/// </summary>
		static ArrowHyperlink()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ArrowHyperlink),
				new FrameworkPropertyMetadata(typeof(ArrowHyperlink)));
		}

		public string HyperlinkText
		{
			get { return (string)GetValue(HyperlinkTextProperty); }
			set { SetValue(HyperlinkTextProperty, value); }
		}

		public ICommand HyperlinkCommand
		{
			get { return (ICommand)GetValue(HyperlinkCommandProperty); }
			set { SetValue(HyperlinkCommandProperty, value); }
		}
	}
}
