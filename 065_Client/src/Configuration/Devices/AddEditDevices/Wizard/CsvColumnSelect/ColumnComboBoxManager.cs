using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Client.Properties;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.CsvColumnSelect
{
    /// <summary>
    /// Helper for the comboboxes in csv column select
    /// </summary>
    internal class ColumnComboBoxManager : ICsvChosenColumnInterpretation
    {
        /// <summary>
        /// One combo box per CSV column. The item order is fixed at 0 None, 1 Address, 2 Port, 3
        /// User, 4 Password, 5 Tags, and the selection indexes used throughout the class depend on
        /// that order.
        /// </summary>
        private readonly ComboBox[] comboBoxes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnComboBoxManager"/> class.
        /// </summary>
        /// <param name="columnCount">Number of columns (comboboxes) to create</param>
        /// <param name="initialAddressColumnIndex">Initially selected address column</param>
        /// <param name="initialTagColumnIndex">Initially selected tag column</param>
        public ColumnComboBoxManager(
            int columnCount, int? initialAddressColumnIndex, int? initialTagColumnIndex)
        {
            comboBoxes = new ComboBox[columnCount];
            for (int i = 0; i < comboBoxes.Length; i++)
            {
                comboBoxes[i] = new ComboBox();

                // prepare the presentation of the "None" value
                TextBlock noneText = new TextBlock();
                Run runNoneText = new Run(Resources.CsvColumSelectComboBoxOptionNone + " ");
                runNoneText.FontStyle = FontStyles.Italic;
                noneText.Inlines.Add(runNoneText);

                // add combo box items
                comboBoxes[i].Items.Add(noneText);
                comboBoxes[i].Items.Add(Resources.CsvColumSelectComboBoxOptionAddress);
                comboBoxes[i].Items.Add(Resources.CsvColumSelectComboBoxOptionPort);
                comboBoxes[i].Items.Add(Resources.CsvColumSelectComboBoxOptionUser);
                comboBoxes[i].Items.Add(Resources.CsvColumSelectComboBoxOptionPassword);
                comboBoxes[i].Items.Add(Resources.CsvColumSelectComboBoxOptionTags);

                // select items
                if (i == initialAddressColumnIndex)
                {
                    comboBoxes[i].SelectedIndex = 1;
                }
                else if (i == initialTagColumnIndex)
                {
                    comboBoxes[i].SelectedIndex = 5;
                }
                else
                {
                    comboBoxes[i].SelectedIndex = 0;
                }

                // store the captured value for later use in the event handler closure
                int currentIndex = i;

                // attach event handler
                comboBoxes[i].SelectionChanged += (s, e) => OnSelectionChanged(currentIndex);
            }
        }

        public event EventHandler SelectionChange;

        /// <summary>
        /// Gets the column index for the ip address. Note that this might return a column that wasn't selected
        /// for ip address. It's up to the caller to check this.
        /// Will return null if none of the columns is assigned to IP address.
        /// </summary>
        /// <returns>Column index for ip address</returns>
        public int? ColumnIndexAddress
        {
            get
            {
                return FirstColumnIndexWithSpecificSelection(1);
            }
        }

        /// <summary>
        /// Gets the column index for the port. Note that this might return a column that wasn't selected
        /// for this. It's up to the caller to check this.
        /// Will return null if none of the columns is assigned to port.
        /// </summary>
        /// <returns>Column index for port</returns>
        public int? ColumnIndexPort
        {
            get
            {
                return FirstColumnIndexWithSpecificSelection(2);
            }
        }

        /// <summary>
        /// Gets the column index for the user name. 
        /// Note that this might return a column that wasn't selected for this. 
        /// It's up to the caller to check this.
        /// Will return null if none of the columns is assigned to user name.
        /// </summary>
        /// <returns>Column index for user</returns>
        public int? ColumnIndexUser
        {
            get
            {
                return FirstColumnIndexWithSpecificSelection(3);
            }
        }

        /// <summary>
        /// Gets the column index for the password. Note that this might return a column that wasn't selected
        /// for this. It's up to the caller to check this.
        /// Will return null if none of the columns is assigned to password.
        /// </summary>
        /// <returns>Column index for password</returns>
        public int? ColumnIndexPassword
        {
            get
            {
                return FirstColumnIndexWithSpecificSelection(4);
            }
        }

        /// <summary>
        /// Gets the column indices for the tags. 
        /// Note that this might return a column that wasn't selected for this. 
        /// It's up to the caller to check this.
        /// Will return an empty list if none of the columns is assigned to a tag.
        /// </summary>
        /// <returns>List of column indices for tags</returns>
        public List<int> ColumnIndicesTags
        {
            get
            {
                return ColumnIndicesWithSpecificSelection(5);
            }
        }

        /// <summary>
        /// Gets the number of comboboxes
        /// </summary>
        /// <returns>Number of comboboxes</returns>
        public int Count
        {
            get { return comboBoxes.Length; }
        }

        /// <summary>
        /// Gets an array indicating which columns have been selected, and which haven't
        /// </summary>
        /// <returns>Array with selections per column, index = column number</returns>
        public bool[] SelectedColumns
        {
            get
            {
                bool[] selectedColumns = new bool[comboBoxes.Length];
                for (int i = 0; i < comboBoxes.Length; i++)
                {
                    // Any selection other than None (index 0) marks the column as used.
                    selectedColumns[i] = comboBoxes[i].SelectedIndex > 0;
                }

                return selectedColumns;
            }
        }

        /// <summary>
        /// Returns a single combobox
        /// </summary>
        /// <param name="index">Combobox index</param>
        /// <returns>The combobox at given index</returns>
        public ComboBox this[int index]
        {
            get
            {
                return comboBoxes[index];
            }
        }

        /// <summary>
        /// Address, Port, User and Password (1 to 4) may each be assigned to only one column.
        /// Choosing one of them resets any other column that had the same choice to None. Tags (5)
        /// may be assigned to several columns. For example, if column 0 is Address and the user
        /// picks Address in column 2, column 0 becomes None.
        /// </summary>
        private void OnSelectionChanged(int index)
        {
            // if the combo value is not None, check if any other combobox have the same value assigned
            // and select None in that combobox
            if (comboBoxes[index].SelectedIndex >= 1 && comboBoxes[index].SelectedIndex <= 4)
            {
                for (int i = 0; i < comboBoxes.Length; i++)
                {
                    // only check the other comboboxes not the one just changed
                    if (i != index && comboBoxes[i].SelectedIndex == comboBoxes[index].SelectedIndex)
                    {
                        // Changing this selection raises SelectionChanged again for that column.
                        // Since it is now None, no further resets follow, but listeners receive
                        // the change event once more.
                        comboBoxes[i].SelectedIndex = 0;
                    }
                }
            }

            this.SelectionChange?.Invoke(this, null);
        }

        /// <summary>
        /// Returns the lowest column index with the given selection, or null when no column has it.
        /// </summary>
        private int? FirstColumnIndexWithSpecificSelection(int selectionIndex)
        {
            for (int i = 0; i < comboBoxes.Length; i++)
            {
                if (comboBoxes[i].SelectedIndex == selectionIndex)
                {
                    return i;
                }
            }

            return null;
        }

        private List<int> ColumnIndicesWithSpecificSelection(int selectionIndex)
        {
            var res = new List<int>();
            for (int i = 0; i < comboBoxes.Length; i++)
            {
                if (comboBoxes[i].SelectedIndex == selectionIndex)
                {
                    res.Add(i);
                }
            }

            return res;
        }
    }
}
