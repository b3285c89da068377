/*
 * Summary table contents: names of action rules, stream profiles and VMD windows, the parameters,
 * and three flags.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.SummaryTable;

using System.Collections.Generic;

interface ISummaryTableControlViewModel
{
    IEnumerable<string> ActionRuleNames { get; set; }

    IEnumerable<ParameterViewModel> Parameters { get; set; }

    IEnumerable<string> StreamProfileNames { get; set; }

    IEnumerable<string> VmdWindowNames { get; set; }

    /// <summary>
    /// Nullable, so this flag can also hold a third, null state.
    /// </summary>
    bool? RemoveExistingActionRules { get; set; }
    bool IsStreamProfilesChecked { get; set; }
    bool IsVmdWindowsChecked { get; set; }
}
