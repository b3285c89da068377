/*
 * Builds the English text for event log and audit log entries about license plate lists, groups
 * and devices, each member inserting its name argument into a fixed sentence.
 */
namespace Telvonex.Vehicle.Data.Common;

public static class LogMessages
{
    /// <summary>
    /// A null deviceName interpolates as empty text, so the message is still built, with no name in
    /// it.
    /// </summary>
    public static string EventLogLicensePlateListsUpdated(string deviceName)
        => $@"Updated license plate lists on device {deviceName} with lists from the database.";

    public static string EventLogLicensePlateListNamesUpdated(string deviceName)
        => $@"Updated license plate list names on device {deviceName} with list names from the database.";

    /// <summary>
    /// A property taking no argument, so the message names no group.
    /// </summary>
    public static string AuditLogGroupCreated => $@"Created a new license plate list management group.";
    public static string AuditLogGroupUpdated(string groupName)
        => $@"Updated license plate list management group with name {groupName}.";
    public static string AuditLogGroupDeleted(string groupName)
        => $@"Deleted license plate list management group with name {groupName}.";
    public static string AuditLogGroupListsUpdated(string groupName)
        => $@"Updated the lists for license plate list management group with name {groupName}.";
    public static string AuditLogDeviceListsUpdated(string deviceName)
        => $@"Updated license plate lists for device {deviceName}.";
}
