/*
 * Extends the shared combo box manager with an Init that takes only the column count.
 */
using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect
{
    internal interface IColumnComboBoxManager : IColumnComboBoxManagerBase
    {
        void Init(int columnCount);
    }
}
