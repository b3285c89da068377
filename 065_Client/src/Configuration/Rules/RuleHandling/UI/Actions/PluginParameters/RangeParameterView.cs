/*
 * Lookless WPF control whose static constructor makes its default style key its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
	public class RangeParameterView : Control
	{
		static RangeParameterView()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeParameterView), new FrameworkPropertyMetadata(typeof(RangeParameterView)));
		}
	}
}
