namespace Client.Management.DeviceConfiguration.Private.FileFormat;

using System.Collections.Generic;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;

/// <summary>
/// Reads and writes configuration files. SaveConfiguration writes only what the user selected. The
/// applyStreamProfiles and applyVmd flags are stored with their lists, so loading later knows
/// whether those sections should be applied.
/// </summary>
interface IConfigurationFileService
{
    /// <summary>
    /// Loads a XML file with the given path.
    /// </summary>
    /// <param name="filePath">Path of the xml file.</param>
    /// <returns>Configuration of the device.</returns>
    ConfigurationFile LoadConfiguration(string filePath);

    /// <summary>
    /// Creates a XML file with selected device configuration.
    /// </summary>
    /// <param name="parameters">Parameters selected by the user to save to file.</param>
    /// <param name="actionRules">Action rules selected by the user to save to file.</param>
    /// <param name="schedules">Schedules selected by the user to save to file.</param>
    /// <param name="device">Selected device information.</param>
    /// <param name="saveDirectory">Path to save the xml file.</param>
    void SaveConfiguration(IDictionary<string, string> parameters, IList<ActionRuleDto> actionRules, IList<ScheduleDto> schedules, IList<StreamProfileDto> streamProfiles, bool applyStreamProfiles, IReadOnlyList<Vmd1WindowDto> vmd1Windows, IReadOnlyList<AcapVmdDto> acapVmdConfigs, bool applyVmd, DeviceViewModel device, string saveDirectory);
}
