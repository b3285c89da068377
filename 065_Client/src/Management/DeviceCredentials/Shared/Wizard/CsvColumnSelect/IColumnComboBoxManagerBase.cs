/*
 * Exposes a nullable column index for each credential field, an indexer that returns each column's
 * ComboBox, a check for whether a column is selected, and a SelectionChange event.
 */
using System;
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect
{
    internal interface IColumnComboBoxManagerBase
    {
        event EventHandler SelectionChange;

        int? ColumnIndexServerName { get; }

        int? ColumnIndexMacAddress { get; }

        int? ColumnIndexAddress { get; }

        int? ColumnIndexPort { get; }

        int? ColumnIndexUser { get; }

        int? ColumnIndexPassword { get; }

        ComboBox this[int index] { get; }

        bool IsColumnSelected(int columnIndex);
    }
}
