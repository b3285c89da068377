/*
 * Item contract for a multi-select combo box: a read-only display name, plus settable group name,
 * tooltip, font weight and automation ids for the item and its group.
 */
using System.Windows;

namespace Client.Common.UI.Controls.MultiSelectComboBox;

public interface IMultiSelectComboBoxItemModel
{
    string Name { get; }

    string GroupName { get; set; }

    string ToolTip { get; set; }

    FontWeight FontWeight { get; set; }

    string AutomationId { get; set; }

    string GroupAutomationId { get; set; }
}
