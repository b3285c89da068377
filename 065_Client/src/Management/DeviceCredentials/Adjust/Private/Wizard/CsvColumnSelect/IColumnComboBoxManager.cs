/*
 * Extends the shared combo box manager with an Init that takes the column count and whether a
 * password column is included.
 */
using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.CsvColumnSelect
{
    internal interface IColumnComboBoxManager : IColumnComboBoxManagerBase
    {
        void Init(int columnCount, bool includePassword);
    }
}
