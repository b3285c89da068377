using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Client.Management.SessionInitiationProtocol.CsvGuiTypes;

namespace Client.Management.SessionInitiationProtocol.TableGuiTypes;

/// <summary>
/// Sets up a UI component that stands on top of another UI component,
/// focusing on the initial state of only a Combobox for each column in
/// said other UI component, unless the availabilities
/// and requirements of the given initial <see cref="ComboBoxOption"/>'s tell
/// otherwise.
/// </summary>
public class ColumnHeadersComboBoxManager
{
	private readonly List<ComboBoxOption> comboBoxOptions;

	/// <summary>
	/// This flag guards against reentry. Resetting other combo boxes raises their SelectionChanged
	/// events, which would otherwise recurse here.
	/// </summary>
	private bool functionOnSelectionChangedIsExecuting;

	public ColumnHeadersComboBoxManager(int comboBoxCount, List<ComboBoxOption> comboBoxOptions)
	{
		this.comboBoxOptions = comboBoxOptions;
		ComboBoxes = new ComboBox[comboBoxCount];
		for (int i = 0; i < ComboBoxes.Length; i++)
		{
			ComboBoxes[i] = new ComboBox();
			foreach (ComboBoxOption comboBoxOption in comboBoxOptions)
			{
				TextBlock child = new TextBlock
				{
					Inlines = 
					{
						new Run(comboBoxOption.Label + " ")
						{
							FontStyle = (comboBoxOption.Italic ? FontStyles.Italic : FontStyles.Normal)
						}
					}
				};
				ComboBoxes[i].Items.Add(child);
			}
			// Every column starts on option 0, so option 0 must exist and should allow multiple
			// columns.
			ComboBoxes[i].SelectedIndex = 0;
			// Copies the loop index so that each handler captures its own column.
			int currentColumnIndex = i;
			ComboBoxes[i].SelectionChanged += delegate
			{
				OnSelectionChanged(currentColumnIndex);
			};
		}
	}

	/// <summary>
	///     Gets the <see cref="ComboBox" />'s.
	///     They show as column headers where the context on top of it is the column with same index.
	///     e.g. The ComboBox at index 4 represents the 4th column (first is 0) in the context behind it.
	/// </summary>
	public ComboBox[] ComboBoxes { get; }

	/// <summary>
	///     Gets the currently selected index of each <see cref="ComboBox" />.
	/// </summary>
	public List<int> SelectionIndices => ComboBoxes.Select((ComboBox x) => x.SelectedIndex).ToList();

	/// <summary>
	///     Triggers when <see cref="SelectionIndices" /> has at least potentially been changed.
	/// </summary>
	public event EventHandler SelectionChange;

	private void OnSelectionChanged(int columnIndex)
	{
		if (functionOnSelectionChangedIsExecuting)
		{
			return;
		}
		functionOnSelectionChangedIsExecuting = true;
		int chosenOptionIndex = ComboBoxes[columnIndex].SelectedIndex;
		for (int i = 0; i < ComboBoxes.Length; i++)
		{
			if (i != columnIndex)
			{
				int selectedIndex = ComboBoxes[i].SelectedIndex;
				// An option that does not allow multiple columns may be held by only one column;
				// the other holder is reset to 0.
				bool holdsSameSingleColumnOption = !comboBoxOptions[chosenOptionIndex].AllowMultipleColumnSelection && ComboBoxes[i].SelectedIndex == ComboBoxes[columnIndex].SelectedIndex;
				// Group exclusion: for example, MAC address and IP or host address are both in
				// group 1, so choosing one clears any column holding the other.
				bool holdsOptionOfSameGroup = comboBoxOptions[chosenOptionIndex].GroupIdForMaxOneSelection.HasValue && comboBoxOptions[chosenOptionIndex].GroupIdForMaxOneSelection == comboBoxOptions[selectedIndex].GroupIdForMaxOneSelection;
				if (holdsSameSingleColumnOption || holdsOptionOfSameGroup)
				{
					ComboBoxes[i].SelectedIndex = 0;
				}
			}
		}
		// Raised once, after all the resets have been applied, and with null event args.
		this.SelectionChange?.Invoke(this, null);
		functionOnSelectionChangedIsExecuting = false;
	}
}
