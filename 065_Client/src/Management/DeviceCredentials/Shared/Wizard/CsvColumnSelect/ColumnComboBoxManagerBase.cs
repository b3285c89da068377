/*
 * Builds one WPF ComboBox per CSV column, each offering the same field choices, and keeps those
 * choices consistent across columns. A subclass calls InitBase with the column count, then
 * SetItemTexts, and sets the ComboBoxItemsIndex* properties to each field's item position. When a
 * column picks a field, other columns holding the same field or a conflicting MAC/address-port
 * field are reset to the first item, and SelectionChange is raised.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Client.Properties;

namespace Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect
{
	internal abstract class ColumnComboBoxManagerBase
	{
		public event EventHandler SelectionChange;

		protected int? ComboBoxItemsIndexServerName { get; set; }
		/// <summary>
		/// Compares each column's selected index with the field's item index: a null field index
		/// matches no column, so the result is null, as it is when no column shows the field. For
		/// example, with server name at item 1 and columns selecting 0, 1, 1, the result is column
		/// 1.
		/// </summary>
		public int? ColumnIndexServerName => FirstColumnIndexWithSpecificSelection(ComboBoxItemsIndexServerName);

		protected int? ComboBoxItemsIndexMacAddress { get; set; }
		public int? ColumnIndexMacAddress => FirstColumnIndexWithSpecificSelection(ComboBoxItemsIndexMacAddress);

		protected int? ComboBoxItemsIndexAddress { get; set; }
		public int? ColumnIndexAddress => FirstColumnIndexWithSpecificSelection(ComboBoxItemsIndexAddress);

		protected int? ComboBoxItemsIndexPort { get; set; }
		public int? ColumnIndexPort => FirstColumnIndexWithSpecificSelection(ComboBoxItemsIndexPort);

		protected int? ComboBoxItemsIndexUser { get; set; }
		public int? ColumnIndexUser => FirstColumnIndexWithSpecificSelection(ComboBoxItemsIndexUser);

		protected int? ComboBoxItemsIndexPassword { get; set; }
		public int? ColumnIndexPassword => FirstColumnIndexWithSpecificSelection(ComboBoxItemsIndexPassword);

		/// <summary>
		/// Number of columns is fixed when the object is created, so this is safe to frequently call.
		/// </summary>
		protected int ColumnCount => comboBoxes.Length;

		/// <summary>
		/// Stays null until InitBase runs, and its elements stay null until SetItemTexts fills
		/// them, so the indexer and the lookups need both calls first.
		/// </summary>
		private ComboBox[] comboBoxes;

		public virtual bool IsColumnSelected(int columnIndex)
		{
			return GetSelectedItemIndex(columnIndex) > 0; //Always have a blocked none choice as the first choice.
		}

		public ComboBox this[int index]
		{
			get { return comboBoxes[index]; }
		}

		protected void InitBase(int columnCount)
		{
			comboBoxes = new ComboBox[columnCount];
		}

		protected void SetItemTexts(List<string> itemTexts)
		{
			for (int columnIndex = 0; columnIndex < comboBoxes.Length; columnIndex++)
			{
				comboBoxes[columnIndex] = new ComboBox();
				foreach (string itemText in itemTexts)
				{
					// A null text becomes an italic TextBlock holding the localized none text.
					if (itemText == null)
					{
						TextBlock noneItem = new TextBlock();
						noneItem.Inlines.Add(new Run(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionNone + " ") { FontStyle = FontStyles.Italic });
						comboBoxes[columnIndex].Items.Add(noneItem);
					}
					else
					{
						comboBoxes[columnIndex].Items.Add(itemText);
					}
				}

				// The first item is selected before the handler is attached, so this initial
				// selection does not run OnSelectionChanged.
				comboBoxes[columnIndex].SelectedIndex = 0;

				// Each handler needs its own copy of the index; if it captured the loop variable,
				// every handler would see the final value, comboBoxes.Length.
				int currentColumnIndex = columnIndex;
				comboBoxes[columnIndex].SelectionChanged += (_, __) => OnSelectionChanged(currentColumnIndex);
			}
		}

		protected int GetSelectedItemIndex(int columnIndex)
		{
			return comboBoxes[columnIndex].SelectedIndex;
		}

		protected void SetSelected(int columnIndex, int selectedIndex)
		{
			comboBoxes[columnIndex].SelectedIndex = selectedIndex;
		}

		protected virtual void OnSelectionChanged(int columnIndex)
		{
			if (IsColumnSelected(columnIndex))
			{
				int index = GetSelectedItemIndex(columnIndex);

				// Example: if the address item is 3 and this column now shows 3, any other column
				// showing 3 or the MAC item is reset.
				bool indexIsAddressOrPort = (index == ComboBoxItemsIndexAddress || index == ComboBoxItemsIndexPort);
				bool indexIsMac = (index == ComboBoxItemsIndexMacAddress);

				for (int i = 0; i < ColumnCount; i++)
				{
					if (i != columnIndex)
					{
						bool value = GetSelectedItemIndex(i) == GetSelectedItemIndex(columnIndex);

						bool sameAsMac = indexIsAddressOrPort && GetSelectedItemIndex(i) == ComboBoxItemsIndexMacAddress; // Mixture of mac and (address or port) is not possible.

						bool sameAsAddress = indexIsMac && GetSelectedItemIndex(i) == ComboBoxItemsIndexAddress; // Mixture of mac and (address or port) is not possible.
						bool sameAsPort = indexIsMac && GetSelectedItemIndex(i) == ComboBoxItemsIndexPort;

						bool gimmickValue = value || sameAsMac || sameAsAddress || sameAsPort;
						if (gimmickValue)
						{
							// Resetting a column raises its SelectionChanged, which re-enters this
							// method; item 0 is not a selection, so that call only raises
							// SelectionChange, and listeners may get several events per change.
							SetSelected(i, 0);
						}
					}
				}
			}

			SelectionChange?.Invoke(this, null);
		}

		protected int? FirstColumnIndexWithSpecificSelection(int? selectionIndex)
		{
			for (int column = 0; column < comboBoxes.Length; column++)
			{
				if (comboBoxes[column].SelectedIndex == selectionIndex)
				{
					return column;
				}
			}

			return null;
		}
	}
}
