namespace Client.Management.DeviceConfiguration.Private.UI.ActionRulesList;

using System.Collections.Generic;

/// <summary>
/// Backs the action rule list. IsSelectAllChecked is null when only some rules are checked. When
/// RemoveExistingActionRules is set, rules on the devices that are missing from the imported file
/// are removed.
/// </summary>
interface IActionRuleListControlViewModel
{
    /// <summary>
    /// Gets or sets collection of action rule view models.
    /// </summary>
    IEnumerable<ActionRuleViewModel> ActionRuleViewModels { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether action rules should be removed from devices that does not exist in the imported file.
    /// </summary>
    bool RemoveExistingActionRules { get; set; }

    /// <summary>
    /// Gets a boolean governing the state of <see cref="CheckBox.IsChecked"/> in the <see cref="ListBox"/>.
    /// </summary>
    /// <remarks>null => Indeterminate state.</remarks>
    bool? IsSelectAllChecked { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [has changes].
    /// </summary>
    bool HasChanges { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [has action rules].
    /// </summary>
    bool HasActionRules { get; set; }

    /// <summary>
    /// Gets or sets the warning message to show if some of the action rules has recipients or sources not availabe.
    /// </summary>
    string InformationMessage { get; set; }
}
