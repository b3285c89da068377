/*
 * Declares an attached string property, HelpTopic, that any dependency object can carry to name
 * its help topic, read and written through static accessors.
 */
using System.Windows;

namespace Client.Application.Help
{
	public static class HelpProperties
	{
		public static readonly DependencyProperty HelpTopicProperty = DependencyProperty.RegisterAttached("HelpTopic", typeof(string), typeof(HelpProperties));

		public static void SetHelpTopic(DependencyObject o, string value)
		{
			o.SetValue(HelpTopicProperty, value);
		}

		public static string GetHelpTopic(DependencyObject o)
		{
			return (string)o.GetValue(HelpTopicProperty);
		}
	}
}
