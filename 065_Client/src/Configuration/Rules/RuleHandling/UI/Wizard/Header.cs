/*
 * A DependencyObject that holds a header's text and highlight flag as dependency properties, so
 * bindings see changes; IsHighlighted defaults to false because no metadata is registered.
 */
using System.Windows;

namespace Client.Configuration.Rules.RuleHandling.UI.Wizard
{
	public class Header : DependencyObject
	{
		#region [Dependency properties]

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(Header));

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public static readonly DependencyProperty IsHighlightedProperty =
			DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(Header));

		public bool IsHighlighted
		{
			get { return (bool)GetValue(IsHighlightedProperty); }
			set { SetValue(IsHighlightedProperty, value); }
		}

		#endregion
	}
}
