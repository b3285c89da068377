namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard;

using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;

internal class WizardActionRules
{
    /// <summary>
    /// All lists start empty rather than null, so they can be enumerated before any source is read.
    /// With nothing selected, the summary receives an empty list of rule names.
    /// </summary>
    public WizardActionRules()
    {
        Available = new List<ActionRuleDto>();
        Selected = new List<ActionRuleDto>();
        Schedules = new List<ScheduleDto>();
    }

    /// <summary>
    /// Gets or sets a value whether the selected source supports setting action rules.
    /// </summary>
    public bool IsSourceSupportingActionRules { get; set; }

    /// <summary>
    /// Gets or sets a collection of existing action rules.
    /// </summary>
    public IList<ActionRuleDto> Available { get; set; }

    /// <summary>
    /// Gets or sets a collection of selected action rules.
    /// </summary>
    public IList<ActionRuleDto> Selected { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the existing action rules should be removed.
    /// </summary>
    public bool RemoveExisting { get; set; }

    /// <summary>
    /// Gets or sets a collection of existing schedules.
    /// </summary>
    public IList<ScheduleDto> Schedules { get; set; }
}
