/*
 * Holds the available options and the current selection for a multi-select search filter, starting
 * with an empty selection.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.MultiSelectComboBox;
using Telvonex.Core.Extensions;

namespace Client.Recordings.ExternalData.Private.SearchOption;

internal class MultiSelectSearchOptionViewModel : SearchOptionViewModelBase
{
	public MultiSelectSearchOptionViewModel(string id, string name, IReadOnlyList<MultiSelectOptionItem> options) : base(id, name)
	{
		Options = options;
		SelectedOptions = new List<IMultiSelectComboBoxItemModel>();
	}

	public IReadOnlyList<IMultiSelectComboBoxItemModel> Options
	{
		get => Get<IReadOnlyList<IMultiSelectComboBoxItemModel>>();
		set => Set(value);
	}

	public IReadOnlyList<IMultiSelectComboBoxItemModel> SelectedOptions
	{
		get => Get<IReadOnlyList<IMultiSelectComboBoxItemModel>>();
		set => Set(value);
	}
	
	public override string? SearchText
	{
		get
		{
			if (!SelectedOptions.Any())
				return null;
			// Only selected items of type MultiSelectOptionItem contribute. Their expressions are
			// joined with a pipe inside parentheses, so selecting expressions a and b gives (a|b),
			// and an empty selection gives null.
			return $"({string.Join("|", SelectedOptions.OfType<MultiSelectOptionItem>().Convert(so => so.Expression))})";
		}
	}
}
