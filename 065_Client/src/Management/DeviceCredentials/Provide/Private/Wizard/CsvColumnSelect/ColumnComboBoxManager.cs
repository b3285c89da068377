/*
 * Builds the dropdown choices offered for each CSV column on the column-selection page: an empty
 * first entry followed by six field names. Each ComboBoxItemsIndex property is set to the list
 * position just before its text is added, so the indices always match the list handed to
 * SetItemTexts.
 */
using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;
using Client.Properties;
using System.Collections.Generic;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect
{
    internal class ColumnComboBoxManager : ColumnComboBoxManagerBase, IColumnComboBoxManager
    {
        public void Init(int columnCount)
        {
            InitBase(columnCount);

            // Capacity is the null entry plus six fields. Because the null sits at index 0, server
            // name gets 1, MAC address 2, address 3, port 4, user 5 and password 6.
            List<string> itemTexts = new List<string>(1 + 6)
            {
                null
            };
            ComboBoxItemsIndexServerName = itemTexts.Count;
            itemTexts.Add(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionServerName);
            ComboBoxItemsIndexMacAddress = itemTexts.Count;
            itemTexts.Add(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionMacAddress);
            ComboBoxItemsIndexAddress = itemTexts.Count;
            itemTexts.Add(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionAddress);
            ComboBoxItemsIndexPort = itemTexts.Count;
            itemTexts.Add(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionPort);
            ComboBoxItemsIndexUser = itemTexts.Count;
            itemTexts.Add(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionUser);
            ComboBoxItemsIndexPassword = itemTexts.Count;
            itemTexts.Add(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionPassword);

            SetItemTexts(itemTexts);
        }
    }
}
