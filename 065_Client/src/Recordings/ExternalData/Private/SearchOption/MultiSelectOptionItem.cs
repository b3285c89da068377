/*
 * Models one multi-select combo box entry that carries a search expression. Its name is also its
 * automation id, and its group automation id is an explicit interface property that starts null.
 */
using Client.Common.UI.Controls.MultiSelectComboBox;
using System.Windows;

namespace Client.Recordings.ExternalData.Private.SearchOption;

internal class MultiSelectOptionItem : IMultiSelectComboBoxItemModel
{
	public MultiSelectOptionItem(string name, string? groupName, string expression)
	{
		Name = name;
		GroupName = groupName;
		Expression = expression;
		AutomationId = name;
	}

	public string Name { get; }
	public string? GroupName { get; set; }
	public string? ToolTip { get; set; }
	public FontWeight FontWeight { get; set; }
	public string? AutomationId { get; set; }
	string? IMultiSelectComboBoxItemModel.GroupAutomationId { get; set; } = null;
	public string Expression { get; }

}
