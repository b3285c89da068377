/*
 * Turns a DeviceWarrantyDto into the localized strings shown in a device warranty table: the start
 * text and tooltip, and the expiration text and tooltip. Each public method first rejects a null
 * DTO by logging an error and returning an empty string. It then classifies the DTO through
 * GetStatus into one of four private statuses and picks a resource string for that status. A
 * non-null PendingReadyTime marks the DTO as pending. For DTOs that were never synced, pending
 * replaces the text, and for synced DTOs it adds a bracketed tail to the tooltips. The class keeps
 * no state, so its methods can be called in any order.
 */
namespace Client.Management.DeviceWarranty
{
    using System.Globalization;

    using Telvonex.Core.Logging;
    using WindowsClientApi.DeviceHandling.DeviceWarranty;

    public static class TextBuilder
    {
        /// <summary>
        /// Gives the start cell text: a status message when nothing usable was synced, otherwise
        /// the start date in the current culture's short date format.
        /// </summary>
        public static string GetWarrantyStartText(DeviceWarrantyDto deviceWarrantyDto)
        {
            if (deviceWarrantyDto == null)
            {
                Log.Error("Empty device warranty info");
                return string.Empty;
            }

            DeviceWarrantyStatus deviceWarrantyStatus = GetStatus(deviceWarrantyDto);
            switch (deviceWarrantyStatus)
            {
                case DeviceWarrantyStatus.NoInfoFetched:
                    // Never synced: an outstanding request shows the pending text instead of the
                    // not-synced text.
                    return IsPending(deviceWarrantyDto)
                        ? Properties.Resources.DeviceWarrantyTable_Pending
                        : Properties.Resources.DeviceWarrantyTable_NotSynced;

                case DeviceWarrantyStatus.InfoMissing:
                    return Properties.Resources.DeviceWarrantyTable_InfoUnavailable;

                case DeviceWarrantyStatus.ExtensionMade:
                case DeviceWarrantyStatus.NonExtendableDevice:
                    // Both synced statuses show the date. The ?? covers a DTO whose ExpireDate is
                    // set but whose StartDate is null, because GetStatus checks only ExpireDate.
                    return deviceWarrantyDto.StartDate?.ToShortDateString() ?? "";

                // All four statuses have a case above, so this branch runs only for an enum value
                // without a matching case.
                default:
                    Log.Error("Mismatch with enum DeviceWarrantyStatus");
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the start tooltip. Synced statuses can get a pending tail appended, which the
        /// plain text never gets.
        /// </summary>
        public static string GetWarrantyStartToolTip(DeviceWarrantyDto deviceWarrantyDto)
        {
            if (deviceWarrantyDto == null)
            {
                Log.Error("Empty device warranty info");
                return string.Empty;
            }

            string warrantyToolTip;
            DeviceWarrantyStatus deviceWarrantyStatus = GetStatus(deviceWarrantyDto);
            switch (deviceWarrantyStatus)
            {
                case DeviceWarrantyStatus.NoInfoFetched:
                    return IsPending(deviceWarrantyDto)
                        ? Properties.Resources.DeviceWarrantyTable_ToolTipTail_Pending
                        : Properties.Resources.DeviceWarrantyTable_ToolTipNoInformationFetched;

                case DeviceWarrantyStatus.InfoMissing:
                    // WarrantyLastSync is non-null here, since a null value makes GetStatus return
                    // NoInfoFetched. It is converted to local time and passed as the first and
                    // second format arguments: the date, then the time.
                    warrantyToolTip = string.Format(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.DeviceWarrantyTable_ToolTipNoInformationAvailable,
                        deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortDateString(),
                        deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortTimeString());
                    break;

                case DeviceWarrantyStatus.ExtensionMade:
                case DeviceWarrantyStatus.NonExtendableDevice:
                    // The start tooltip uses the same fixed text whether or not the warranty was
                    // extended.
                    warrantyToolTip = Properties.Resources.DeviceWarrantyTable_ToolTipWarrantyPeriodStartDate;
                    break;

                default:
                    Log.Error("Mismatch with enum DeviceWarrantyStatus");
                    return string.Empty;
            }
            
            // Only cases that break out of the switch reach this step. A pending never-synced DTO
            // gets the tail text alone, while a synced one gets it appended, giving text + " (" +
            // tail + ")".
            if (IsPending(deviceWarrantyDto))
            {
                warrantyToolTip += " (" + Properties.Resources.DeviceWarrantyTable_ToolTipTail_Pending +")";
            }

            return warrantyToolTip;
        }

        /// <summary>
        /// Gives the expiration cell text. Synced DTOs show the expire date, with the warranty year
        /// count when one was fetched.
        /// </summary>
        public static string GetWarrantyExpirationText(DeviceWarrantyDto deviceWarrantyDto)
        {
            if (deviceWarrantyDto == null)
            {
                Log.Error("Empty device warranty info");
                return string.Empty;
            }

            DeviceWarrantyStatus deviceWarrantyStatus = GetStatus(deviceWarrantyDto);
            switch (deviceWarrantyStatus)
            {
                case DeviceWarrantyStatus.NoInfoFetched:
                    return IsPending(deviceWarrantyDto)
                        ? Properties.Resources.DeviceWarrantyTable_Pending
                        : Properties.Resources.DeviceWarrantyTable_NotSynced;

                case DeviceWarrantyStatus.InfoMissing:
                    return Properties.Resources.DeviceWarrantyTable_InfoUnavailable;

                case DeviceWarrantyStatus.ExtensionMade:
                case DeviceWarrantyStatus.NonExtendableDevice:
                    // With WarrantyYears 3, the expire date and 3 are formatted through
                    // DeviceWarrantyTable_DateWithNumberOfYears. With 0 or a negative value, only
                    // the bare date is returned.
                    if (IsWarrantyYearsFetchedSuccessFully(deviceWarrantyDto.WarrantyYears))
                    {
                        return string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.DeviceWarrantyTable_DateWithNumberOfYears,
                            deviceWarrantyDto.ExpireDate?.ToShortDateString(),
                            deviceWarrantyDto.WarrantyYears);
                    }
                    
                    // ExpireDate is non-null here, because GetStatus sends a null ExpireDate to
                    // InfoMissing.
                    return deviceWarrantyDto.ExpireDate?.ToShortDateString();

                default:
                    Log.Error("Mismatch with enum DeviceWarrantyStatus");
                    return "";
            }
        }

        /// <summary>
        /// Unlike the start tooltip, the expiration tooltip tells extended warranties apart from
        /// non-extendable devices, each with and without a year count.
        /// </summary>
        public static string GetWarrantyExpirationToolTip(DeviceWarrantyDto deviceWarrantyDto)
        {
            if (deviceWarrantyDto == null)
            {
                Log.Error("Empty device warranty info");
                return string.Empty;
            }

            string warrantyToolTip;
            DeviceWarrantyStatus deviceWarrantyStatus = GetStatus(deviceWarrantyDto);
            switch (deviceWarrantyStatus)
            {
                case DeviceWarrantyStatus.NoInfoFetched:
                    return IsPending(deviceWarrantyDto)
                        ? Properties.Resources.DeviceWarrantyTable_ToolTipTail_Pending
                        : Properties.Resources.DeviceWarrantyTable_ToolTipNoInformationFetched;

                case DeviceWarrantyStatus.InfoMissing:
                    warrantyToolTip = string.Format(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.DeviceWarrantyTable_ToolTipNoInformationAvailable,
                        deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortDateString(),
                        deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortTimeString());
                    break;

                case DeviceWarrantyStatus.ExtensionMade:
                    // The with-years resource takes WarrantyYears as its first argument, which
                    // moves the local sync date and time to the second and third positions. The
                    // no-years resource takes only the date and time.
                    warrantyToolTip = IsWarrantyYearsFetchedSuccessFully(deviceWarrantyDto.WarrantyYears)
                        ? string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.DeviceWarrantyTable_ToolTipExtensionMadeTo,
                            deviceWarrantyDto.WarrantyYears,
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortDateString(),
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortTimeString())
                        : string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.DeviceWarrantyTable_ToolTipExtensionMadeTo_NoWarrantyYears,
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortDateString(),
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortTimeString());
                    break;

                case DeviceWarrantyStatus.NonExtendableDevice:
                    // Same layout as the extension case, but with the non-extendable resource
                    // strings.
                    warrantyToolTip = IsWarrantyYearsFetchedSuccessFully(deviceWarrantyDto.WarrantyYears)
                        ? string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.DeviceWarrantyTable_ToolTipNonExtendableDevice,
                            deviceWarrantyDto.WarrantyYears,
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortDateString(),
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortTimeString())
                        : string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.DeviceWarrantyTable_ToolTipNonExtendableDevice_NoWarrantyYears,
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortDateString(),
                            deviceWarrantyDto.WarrantyLastSync?.ToLocalTime().ToShortTimeString());
                    break;

                default:
                    Log.Error("Mismatch with enum DeviceWarrantyStatus");
                    return string.Empty;
            }

            if (IsPending(deviceWarrantyDto))
            {
                warrantyToolTip += " (" + Properties.Resources.DeviceWarrantyTable_ToolTipTail_Pending +")";
            }

            return warrantyToolTip;
        }

        /// <summary>
        /// The checks run in priority order. A missing sync time wins, so a DTO with NoInfo set but
        /// WarrantyLastSync null is NoInfoFetched. After a sync, NoInfo or a null ExpireDate gives
        /// InfoMissing. Otherwise ExpireDateExtended chooses between the two statuses that show
        /// dates.
        /// </summary>
        private static DeviceWarrantyStatus GetStatus(DeviceWarrantyDto deviceWarrantyDto)
        {
            if (deviceWarrantyDto.WarrantyLastSync == null)
            {
                return DeviceWarrantyStatus.NoInfoFetched;
            }

            if (deviceWarrantyDto.NoInfo || deviceWarrantyDto.ExpireDate == null)
            {
                return DeviceWarrantyStatus.InfoMissing;
            }

            if (deviceWarrantyDto.ExpireDateExtended)
            {
                return DeviceWarrantyStatus.ExtensionMade;
            }

            return DeviceWarrantyStatus.NonExtendableDevice;
        }

        private static bool IsPending(DeviceWarrantyDto deviceWarrantyDto)
        {
            // Only whether PendingReadyTime is set matters; its value is never read.
            return deviceWarrantyDto.PendingReadyTime != null;
        }

        private static bool IsWarrantyYearsFetchedSuccessFully(int numberOfYears)
        {
            // Any count above zero counts as fetched, so a count of 0 is never shown to the user.
            return numberOfYears > 0;
        }

        /// <summary>
        /// Private classification used only by GetStatus and the switches of the four public
        /// methods. The order of checks in GetStatus, not the order of the members, decides which
        /// status applies.
        /// </summary>
        private enum DeviceWarrantyStatus
        {
            NoInfoFetched,
            InfoMissing,
            ExtensionMade,
            NonExtendableDevice
        }
    }
}
