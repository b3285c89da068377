/*
 * Offers a fixed list of options headed by a blank entry whose name and expression are null. That
 * blank entry is selected at first. The view model turns the selected option's expression into
 * parenthesised search text.
 */
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Linq;

namespace Client.Recordings.ExternalData.Private.SearchOption;

internal class EnumerationSearchOptionViewModel : SearchOptionViewModelBase
{
	public EnumerationSearchOptionViewModel(string id, string name, IEnumerable<EnumerationOptionItem> options) : base(id, name)
	{
		// Selecting this blank first entry yields null search text, because its expression is
		// null.
		Options = new List<EnumerationOptionItem>() {new(null, null) };
		Options.AddRange(options);
		SelectedOption = Options.First();
	}

	public List<EnumerationOptionItem> Options
	{
		get => Get<List<EnumerationOptionItem>>();
		set => Set(value);
	}

	public EnumerationOptionItem SelectedOption
	{
		get => Get<EnumerationOptionItem>();
		set => Set(value);
	}
	
	public override string? SearchText
	{
		get
		{
			if (string.IsNullOrWhiteSpace(SelectedOption.Expression))
				return null;
			return $"({SelectedOption.Expression})";
		}
	}
}
