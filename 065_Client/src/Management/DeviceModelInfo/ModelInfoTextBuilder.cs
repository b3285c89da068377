/*
 * Turns device model lifecycle data into the strings shown in the warranty table and written to
 * CSV. Each table method picks one of three status texts or a short date from a
 * DeviceModelInfoDto. It checks for a missing DTO first, then for pending data or a missing date,
 * then for the no-data flag. The CSV methods take plain dates or replacement lists instead, and
 * treat default(DateTime) as no data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceWarranty;

namespace Client.Management.DeviceModelInfo
{
    public static class ModelInfoTextBuilder
    {
        public static string GetEndOfLifeText(DeviceModelInfoDto deviceModelInfoDto)
        {
            if (deviceModelInfoDto == null)
            {
                return Resources.DeviceWarrantyTable_NotSynced;
            }

            // Pending wins over the no-data flag: with EndOfLife null and NoEndOfLifeData true,
            // the text is Pending, not NoData.
            if (deviceModelInfoDto.PendingData || !deviceModelInfoDto.EndOfLife.HasValue)
            {
                return Resources.DeviceWarrantyTable_Pending;
            }

            // ToShortDateString uses the current culture, so the same date can read differently on
            // different machines.
            return deviceModelInfoDto.NoEndOfLifeData
                ? Resources.DeviceWarrantyTable_NoData
                : deviceModelInfoDto.EndOfLife.Value.ToShortDateString();
        }

        public static string GetEndOfLifeCsvText(DateTime endOfLifeDate)
        {
            // default(DateTime) is 1 January 0001 at midnight. Only that exact value counts as
            // missing, so any other date, even a far past one, is printed.
            return endOfLifeDate != default(DateTime)
                ? endOfLifeDate.ToShortDateString()
                : Resources.DeviceWarrantyTable_NoData;
        }

        public static string GetEndOfSupportCsvText(DateTime endOfSupportDate)
        {
            return endOfSupportDate != default(DateTime)
                ? endOfSupportDate.ToShortDateString()
                : Resources.DeviceWarrantyTable_NoData;
        }

        public static string GetEndOfSoftwareSupportCsvText(DateTime endOfSoftwareSupportDate)
        {
            return endOfSoftwareSupportDate != default(DateTime)
                ? endOfSoftwareSupportDate.ToShortDateString()
                : Resources.DeviceWarrantyTable_NoData;
        }

        public static string GetDeviceReplacementCsvText(IReadOnlyList<DeviceReplacementInfoDto> deviceReplacementDto)
        {
            // Joins names with " - ": names A and B give "A - B", a single name gives just that
            // name, and an empty list gives an empty string.
            var sb = new StringBuilder();
            var separator = "";
            foreach (var deviceReplacement in deviceReplacementDto)
            {
                sb.Append(separator + deviceReplacement.Name);
                separator = " - ";
            }

            // Trim only strips whitespace at the two ends of the whole joined text, not around
            // each name.
            return sb.ToString().Trim();
        }

        public static string GetEndOfSupportText(DeviceModelInfoDto deviceModelInfoDto)
        {
            if (deviceModelInfoDto == null)
            {
                return Resources.DeviceWarrantyTable_NotSynced;
            }

            if (deviceModelInfoDto.PendingData || !deviceModelInfoDto.EndOfSupport.HasValue)
            {
                return Resources.DeviceWarrantyTable_Pending;
            }

            return deviceModelInfoDto.NoEndOfSupportData
                ? Resources.DeviceWarrantyTable_NoData
                : deviceModelInfoDto.EndOfSupport.Value.ToShortDateString();
        }

        public static string GetEndOfSoftwareSupportText(DeviceModelInfoDto deviceModelInfoDto)
        {
            if (deviceModelInfoDto == null)
            {
                return Resources.DeviceWarrantyTable_NotSynced;
            }

            if (deviceModelInfoDto.PendingData || !deviceModelInfoDto.EndOfSoftwareSupport.HasValue)
            {
                return Resources.DeviceWarrantyTable_Pending;
            }

            return deviceModelInfoDto.NoEndOfSoftwareSupportData
                ? Resources.DeviceWarrantyTable_NoData
                : deviceModelInfoDto.EndOfSoftwareSupport.Value.ToShortDateString();
        }

        /// <summary>
        /// Always returns a list. Each status case yields one entry whose name is the status text
        /// and whose hyperlink is empty, so the view can show it like a real replacement.
        /// </summary>
        public static ObservableCollection<DeviceReplacement> GetDeviceReplacementText(DeviceModelInfoDto deviceModelInfoDto)
        {
            var deviceReplacement = new ObservableCollection<DeviceReplacement>();
            if (deviceModelInfoDto == null)
            {
                deviceReplacement.Add(new DeviceReplacement { Name = Resources.DeviceWarrantyTable_NotSynced, Hyperlink = "" });
                return deviceReplacement;
            }

            if (deviceModelInfoDto.PendingData)
            {
                deviceReplacement.Add(new DeviceReplacement { Name = Resources.DeviceWarrantyTable_Pending, Hyperlink = "" });
                return deviceReplacement;
            }

            if (deviceModelInfoDto.NoReplacementData)
            {
                deviceReplacement.Add(new DeviceReplacement { Name = Resources.DeviceWarrantyTable_NoData, Hyperlink = "" });
                return deviceReplacement;
            }

            // Reached only when none of the three status checks applies; an empty replacement list
            // gives an empty collection, not a status entry.
            foreach (DeviceReplacementInfoDto infoDto in deviceModelInfoDto.DeviceReplacementInfosDto)
            {
                deviceReplacement.Add(new DeviceReplacement { Name = infoDto.Name, Hyperlink = infoDto.LinkToBuy });
            }

            return deviceReplacement;
        }
    }
}
