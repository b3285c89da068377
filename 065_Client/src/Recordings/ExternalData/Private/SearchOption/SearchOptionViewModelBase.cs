/*
 * Base for search option view models: an id and display name kept as observable properties, plus
 * the search text each subclass derives.
 */
using Telvonex.UI.Mvvm;

namespace Client.Recordings.ExternalData.Private.SearchOption;

public abstract class SearchOptionViewModelBase : ViewModelBase
{
	protected SearchOptionViewModelBase(string id, string name)
	{
		Id = id;
		Name = name;
	}
	
	public string Id
	{
		get => Get<string>();
		set => Set(value);
	}
	
	public string Name
	{
		get => Get<string>();
		set => Set(value);
	}

	public abstract string? SearchText { get;  }
}
