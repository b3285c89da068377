using Lannetor.Component.Core.AcsTriggers.Dto;
using Lannetor.Component.Core.AcsTriggers.Dto.Extensions;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Shared;
using System.Collections.Generic;

namespace Lannetor.Component.Core.AcsTriggers.Triggers;

/// <summary>
/// Defines an ACS trigger for notifying when a volume controller changes volume.
/// </summary>
public static class VolumeChangeTrigger
{
    #region Properties
    /// <summary>
    /// Trigger Id
    /// </summary>
    public const string VolumeChangeTriggerId = "OnVolumeChange";

    /// <summary>
    /// Volume controller target Id
    /// </summary>
    public const string VolumeControllerTargetParameterId = "VolumeControllerId";
    
    /// <summary>
    /// Volume threshold Id
    /// </summary>
    public const string VolumeThresholdParameterId = "VolumeChangedThreshold";
    #endregion Properties

    #region Fields
    /// <summary>
    /// Bounds for the threshold parameter as a percentage; the default 0 means any volume
    /// difference qualifies.
    /// </summary>
    private const int MinRange = 0; // 0%
    private const int MaxRange = 100; // 100%
    private const int DefaultVolumeThreshold = 0; // No volume difference
    #endregion Fields
    
    #region Methods

    /// <summary>
    /// Gets the trigger definition for the <see cref="VolumeChangeTrigger"/>. 
    /// </summary>
    /// <param name="volumeControllerOptions">Valid options to choose from for the target of the trigger.</param>
    /// <returns>Trigger definition for the volume change trigger.</returns>
    public static AcsTriggerDto GetVolumeChangeTrigger(
        List<AcsTriggerParameterOptionDto> volumeControllerOptions)
    {
        // The threshold parameter is listed before the controller parameter, the reverse of the
        // target-first order in the other triggers.
        return new AcsTriggerDto
        {
            ComponentId = Lannetor.Component.Shared.Constants.ComponentId,
            GroupId = TriggerConstants.TriggerGroupId,
            TriggerId = VolumeChangeTriggerId,
            Names = new LanguageContainer("VolumeControllerVolumeChanged").ToDictionary(),
            Parameters = [
                new AcsTriggerIntegerParameterDto
                {
                    // Min and Max are declared on the definition only; ParseParameterValues does
                    // not enforce them, so a stored value such as 150 or -5 parses and is kept.
                    ParameterId = VolumeThresholdParameterId,
                    NiceName = new LanguageContainer("VolumeChangeThreshold").Append(":"),
                    Min = MinRange,
                    Max = MaxRange,
                    DefaultValue = DefaultVolumeThreshold
                },
                new AcsTriggerEnumerationParameterDto
                {
                    ParameterId = VolumeControllerTargetParameterId,
                    NiceName = new LanguageContainer("VolumeController").Append(":"),
                    Options = volumeControllerOptions,
                    DefaultOptionId = volumeControllerOptions.DefaultIdIfOnlyOne()
                }
            ]
        };
    }
    #endregion Methods
}

#region Volume Change Trigger Instance

/// <summary>
/// DTO representing an instance of the volume change trigger, including the ID of the volume
/// controller being monitored and the volume threshold to trigger on. 
/// </summary>
public class VolumeChangeTriggerInstanceDto : BaseTriggerInstanceDto
{
    #region Properties
    public override TriggerType TriggerType => TriggerType.VolumeChangedTrigger;
    /// <summary>
    /// Pulse, since a volume change is a momentary event rather than a lasting state.
    /// </summary>
    public override TriggerActivationState TriggerActivationType => TriggerActivationState.Pulse;

    /// <summary>
    /// The volume threshold required to trigger the rule.
    /// </summary>
    public int VolumeThreshold { get; set; }
    
    /// <summary>
    /// Volume controller Id to monitor for volume changes.
    /// </summary>
    public string VolumeControllerId { get; set; } = "";
    #endregion Properties
    #region Methods

    /// <summary>
    /// Reads the threshold first, then the controller; a failure on the controller key leaves the
    /// new threshold already assigned.
    /// </summary>
    public override void ParseParameterValues(IReadOnlyDictionary<string, string> parameterValues)
    {
        if (!parameterValues.TryGetValue(VolumeChangeTrigger.VolumeThresholdParameterId, out var volumeThreshold))
        {
            throw new AcsTriggerException("No parameter for volume threshold in volume changed trigger instance");
        }

        // Any text int.TryParse rejects, such as "12.5" or an empty string, raises
        // AcsTriggerException.
        if (!int.TryParse(volumeThreshold, out var volumeThresholdInt))
        {
            throw new AcsTriggerException($"Unable to parse {volumeThreshold} as an integer, cannot use it as threshold.");
        }
        
        VolumeThreshold = volumeThresholdInt;
        
        if (!parameterValues.TryGetValue(VolumeChangeTrigger.VolumeControllerTargetParameterId, out var volumeControllerId))
        {
            throw new AcsTriggerException("No parameter for volume controller ID in volume changed trigger instance");
        }

        VolumeControllerId = volumeControllerId;
    }
    
    /// <summary>
    /// VolumeThreshold and VolumeControllerId are not copied; the copy holds 0 and an empty ID
    /// until its parameter values are parsed.
    /// </summary>
    public override IDtoType DeepCopy()
    {
        return new VolumeChangeTriggerInstanceDto
        {
            TriggerId = TriggerId,
            InstanceId = InstanceId,
            Enabled = Enabled,
            ParameterValues = new Dictionary<string, string>(ParameterValues),
        };
    }
    #endregion Methods
}
#endregion Volume Change Trigger Instance
