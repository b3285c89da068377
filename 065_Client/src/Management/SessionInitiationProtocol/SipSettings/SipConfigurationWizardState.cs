/*
 * Holds the data that the SIP configuration wizard pages share during one wizard run, and that the
 * command reads when the dialog closes. The CSV manager and the per-device settings list start as
 * null and only get values from the pages. The SIP support lookup and the parameter input states
 * start empty.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.SessionInitiationProtocol.CsvHandling;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipSettings;

/// <summary>
/// State of the SIP configuration wizard, shared between its pages.
/// </summary>
public class SipConfigurationWizardState
{
    public SipConfigurationWizardState(IDeviceCache deviceCache)
    {
        DeviceCache = deviceCache;
        // Stays null until a page loads a CSV file.
        CsvManager = null;
        InputStates = new ParameterInputStates();
        // A concurrent dictionary allows the per-device support flags to be written from more than
        // one thread.
        IsSipSupportedByDevice = new ConcurrentDictionary<IdDto, bool>();
        DeviceParameters = null;
    }

    public IDeviceCache DeviceCache { get; }

    public CsvManager CsvManager { get; set; }

    public ParameterInputStates InputStates { get; }

    public ConcurrentDictionary<IdDto, bool> IsSipSupportedByDevice { get; set; }
    
    /// <summary>
    /// Null means no settings were produced; the command applies settings only when this list has
    /// at least one entry.
    /// </summary>
    public List<DeviceSipSettings> DeviceParameters { get; set; }
}
