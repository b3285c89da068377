/*
 * Fills the column combo boxes of the CSV page for adjusting device credentials, and records at
 * which combo box index each column meaning sits. Index 0 is a null entry that leaves a column
 * unused. Password is offered only when includePassword is true.
 */
#nullable enable

using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;
using Client.Properties;
using System.Collections.Generic;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.CsvColumnSelect
{
    internal class ColumnComboBoxManager : ColumnComboBoxManagerBase, IColumnComboBoxManager
    {
        public void Init(int columnCount, bool includePassword)
        {
            InitBase(columnCount);

            var itemTexts = new List<string?>
            {
                null,  // That "leaves the column content out"
            };
            // Each index is read from Count before its Add, so it equals the item's position. With
            // a password the entries run ServerName 1, MacAddress 2, Address 3, Port 4, User 5,
            // Password 6.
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
            if (includePassword)
            {
                ComboBoxItemsIndexPassword = itemTexts.Count;
                itemTexts.Add(Resources.DeviceCredentialsAdjustProvide_CsvComboxOptionPassword);
            }
            else
            {
                // Without a password the list has six entries and the password index is null, so
                // no combo box can map to it.
                ComboBoxItemsIndexPassword = null;
            }

            // Called last, once every index matches the final list.
            SetItemTexts(itemTexts);
        }
    }
}
