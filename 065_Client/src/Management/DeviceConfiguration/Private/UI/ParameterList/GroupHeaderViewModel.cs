namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;

/// <summary>
/// The header row of one parameter group: expanding or collapsing it shows or hides the group's parameters.
/// </summary>
internal class GroupHeaderViewModel : ViewModelBase, IListItemViewModel
{
    private readonly IReadOnlyList<ParameterViewModelBase> parameters;
    private readonly Action refreshFilter;

    public GroupHeaderViewModel(string name, IReadOnlyList<ParameterViewModelBase> parameters, Action refreshFilter)
    {
        Name = name;
        this.parameters = parameters;
        this.refreshFilter = refreshFilter;
    }

    public string Name { get; }

    public bool IsGroupHeader => true;

    public bool IsGroupHeaderExpanded
    {
        get => this.Get<bool>();
        set
        {
            this.Set(value);
            foreach (var parameter in parameters)
            {
                parameter.IsGroupHeaderExpanded = value;
            }

            refreshFilter();
        }
    }

    public bool SourceHasValue => parameters.Any(parameter => parameter.SourceHasValue);

    public bool ExistsOnAllDevices => parameters.Any(parameter => parameter.ExistsOnAllDevices);

    public bool IsEnabled => parameters.Any(parameter => parameter.IsEnabled);
}
