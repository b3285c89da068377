using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;

/// <summary>
/// A type of <see cref="ParameterInputPanel" /> concerning a value that can be either of a fixed list of strings (<see cref="ParameterInputStateDropDown.Options" />) or a value from a csv value extraction.
/// </summary>
public class ParameterInputPanelDropDown : ParameterInputPanel
{
	/// <summary>
	/// Defines the <see cref="DependencyProperty" /> used by <see cref="ParameterInputStateDropDown" />.
	/// </summary>
	public static readonly DependencyProperty InputStateProperty = DependencyProperty.Register("ParameterInputStateDropDown", typeof(ParameterInputStateDropDown),
		typeof(ParameterInputPanelDropDown), new FrameworkPropertyMetadata(null, OnInputPanelDropDownChange));

	/// <summary>
	/// Holds the labels shown in the shared-value combo box. Replacing the list rebuilds the items,
	/// but mutating it in place does not.
	/// </summary>
	public static readonly DependencyProperty ValueForAllOptionLabelsProperty = DependencyProperty.Register("ValueForAllOptionLabels", typeof(List<string>),
		typeof(ParameterInputPanelDropDown), new FrameworkPropertyMetadata(null, OnValueForAllOptionLabelsPropertyChange));

	private ComboBox comboBoxInputSameValue;

	public ParameterInputStateDropDown ParameterInputStateDropDown
	{
		get
		{
			return (ParameterInputStateDropDown)GetValue(InputStateProperty);
		}
		set
		{
			SetValue(InputStateProperty, value);
		}
	}

	public List<string> ValueForAllOptionLabels
	{
		get
		{
			return (List<string>)GetValue(ValueForAllOptionLabelsProperty);
		}
		set
		{
			SetValue(ValueForAllOptionLabelsProperty, value);
		}
	}

	protected override ParameterInputState ParameterInputState => ParameterInputStateDropDown;

	protected sealed override UIElement GenerateInputSameValueUiElement()
	{
		comboBoxInputSameValue = new ComboBox
		{
			HorizontalAlignment = HorizontalAlignment.Left,
			Width = 300.0
		};
		comboBoxInputSameValue.LostFocus += OnComboBoxInputSameValueLostFocus;
		return comboBoxInputSameValue;
	}

	/// <summary>
	/// Calls <see cref="OnInputPanelDropDownChange" />.
	/// </summary>
	/// <param name="d">The dependency object that changed.</param>
	/// <param name="e">Some event.</param>
	private static void OnInputPanelDropDownChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		(d as ParameterInputPanelDropDown)?.OnInputPanelDropDownChange();
	}

	/// <summary>
	/// Function of the GUI that is triggered on a change.
	/// </summary>
	private void OnInputPanelDropDownChange()
	{
		// The base handler runs before the selection is synchronized to the new state.
		OnInputStateChange();
		if (ParameterInputStateDropDown != null)
		{
			// Copies the state's stored selection into the combo box. If the labels are not loaded
			// yet, any index beyond the item count has no visible effect.
			int indexForAll = ParameterInputStateDropDown.IndexForAll;
			comboBoxInputSameValue.SelectedIndex = indexForAll;
		}
	}

	/// <summary>
	/// Calls <see cref="OnValueForAllOptionLabelsPropertyChange" />.
	/// </summary>
	/// <param name="d">The dependency object that changed.</param>
	/// <param name="e">Some event.</param>
	private static void OnValueForAllOptionLabelsPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		(d as ParameterInputPanelDropDown)?.OnValueForAllOptionLabelsPropertyChange();
	}

	/// <summary>
	/// Function of the GUI that is triggered on a change.
	/// </summary>
	private void OnValueForAllOptionLabelsPropertyChange()
	{
		// The combo box exists only after GenerateInputSameValueUiElement has run. A label change
		// before that point is ignored and is not reapplied later.
		if (comboBoxInputSameValue != null && ValueForAllOptionLabels != null)
		{
			comboBoxInputSameValue.ItemsSource = from x in ValueForAllOptionLabels
				select new ComboBoxItem
				{
					Content = new TextBlock
					{
						FontWeight = FontWeights.Bold,
						Text = x + " "
					}
				};
		}
	}

	/// <summary>
	/// Triggers an update for <see cref="ParameterInputStateDropDown" />'s <see cref="ParameterInputStateDropDown.IndexForAll"/> if <see cref="comboBoxInputSameValue"/>'s selected index is valid.
	/// </summary>
	private void OnComboBoxInputSameValueLostFocus(object sender, RoutedEventArgs args)
	{
		// A value of -1 means nothing is selected, and it is not written back. The state is
		// updated only on lost focus, not on each selection.
		if (comboBoxInputSameValue.SelectedIndex >= 0 && ParameterInputStateDropDown != null)
		{
			ParameterInputStateDropDown.IndexForAll = comboBoxInputSameValue.SelectedIndex;
		}
	}
}
