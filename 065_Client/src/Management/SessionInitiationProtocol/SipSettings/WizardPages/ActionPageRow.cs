/*
 * One row of the wizard's action plan page: the fields that identify a device, a description, and
 * the SIP settings for that device when there are any.
 */
using System.Collections.Generic;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

public class ActionPageRow
{
    public ActionPageRow(IReadOnlyDictionary<DeviceIdentificationType, string> deviceIdentificationFields, string description, DeviceSipSettings deviceSipSettings)
    {
        DeviceIdentificationFields = deviceIdentificationFields;
        Description = description;
        DeviceSipSettings = deviceSipSettings;
    }

    /// <summary>
    /// Creates a row that carries no settings, leaving DeviceSipSettings null.
    /// </summary>
    public ActionPageRow(IReadOnlyDictionary<DeviceIdentificationType, string> deviceIdentificationFields, string description)
    {
        DeviceIdentificationFields = deviceIdentificationFields;
        Description = description;
        DeviceSipSettings = null;
    }

    public IReadOnlyDictionary<DeviceIdentificationType, string> DeviceIdentificationFields { get; }

    public string Description { get; }

    public DeviceSipSettings DeviceSipSettings { get; }
}
