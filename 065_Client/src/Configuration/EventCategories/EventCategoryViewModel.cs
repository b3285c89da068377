/*
 * Bindable state of one event category, built either from a name and server or from a facade DTO.
 * Name, EventCategoryId, KeepTime and Color can be set after construction, as the detail view
 * model does when it mirrors a saved edit. Server, event count and privileges are set only by a
 * constructor.
 */
using Telvonex.UI.Mvvm;
using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.EventCategories;

namespace Client.Configuration.EventCategories;

public class EventCategoryViewModel : ViewModelBase, IFilterable
{
    /// <summary>
    /// Leaves EventCategoryId 0, KeepTime and Color null, and both privileges false.
    /// </summary>
    public EventCategoryViewModel(string name, ServerId serverId)
    {
        Name = name;
        ServerId = serverId;
    }

    public EventCategoryViewModel(EventCategoryDto eventCategoryDto)
    {
        Name = eventCategoryDto.Name;
        EventCategoryId = eventCategoryDto.EventCategoryId;
        KeepTime = eventCategoryDto.KeepTime;
        NumberOfEvents = eventCategoryDto.NumberOfEvents;
        Color = eventCategoryDto.Color;
        ServerId = (ServerId)eventCategoryDto.ServerId;
        // Missing privileges count as not granted.
        HasAssign = eventCategoryDto.UserPrivileges?.HasAssign ?? false;
        HasUnassign = eventCategoryDto.UserPrivileges?.HasUnassign ?? false;
    }

    public string Name
    {
        get => Get<string>();
        set => Set(value);
    }

    public int EventCategoryId
    {
        get => Get<int>(); 
        set => Set(value);
    }

    public TimeSpan? KeepTime
    {
        get => Get<TimeSpan?>();
        set => Set(value);
    }

    public ServerId ServerId
    {
        get => Get<ServerId>(); 
        private set => Set(value);
    }

    public int NumberOfEvents
    {
        get => Get<int>(); 
        private set => Set(value);
    }

    public string? Color
    {
        get => Get<string?>();
        set => Set(value);
    }

    public bool HasAssign
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool HasUnassign
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <summary>
    /// Filtering matches on the name only.
    /// </summary>
    public object[] GetFilterableObjects()
    {
        return new object[] { this.Name };
    }
}
