/*
 * Forwards event category operations to the event category facade and maps between its DTOs and
 * EventCategoryViewModel objects. Reads and creates wrap each returned DTO in a new view model.
 * Updates and removals build one DTO per given category.
 */
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.EventCategories;

namespace Client.Configuration.EventCategories;


[SingleInstance]
internal class EventCategoryService : IEventCategoryService
{
    private readonly IEventCategoryFacade eventCategoryFacade;

    public EventCategoryService(IEventCategoryFacade eventCategoryFacade)
    {
        this.eventCategoryFacade = eventCategoryFacade;
    }

    public async Task<IReadOnlyList<EventCategoryViewModel>> GetAllAsync(ServerId serverId, CancellationToken ct)
    {
        return await GetAllEventCategoryViewModelsFromServerAsync(serverId, ct);
    }

    public async Task UpdateAsync(IReadOnlyList<EventCategoryViewModel> categories, string newName, bool hasNewKeepTime, TimeSpan? newKeepTime, bool hasNewColor, string newColor, CancellationToken ct)
    {
        // Every category gets its own DTO carrying the same new values, chosen field by field in
        // ToUpdateDto.
        await eventCategoryFacade.UpdateAsync(categories.Convert(cat => ToUpdateDto(cat, newName, hasNewColor, newColor, hasNewKeepTime, newKeepTime)), ct);
    }

    public async Task<EventCategoryViewModel> CreateAsync(ServerId serverId, string name, CancellationToken ct)
    {
        // Creates a category with no keep time and no colour.
        return ToViewModel(await eventCategoryFacade.CreateAsync(serverId, name, null, null, ct));
    }

    public async Task<EventCategoryViewModel> CreateAsync(ServerId serverId, string name, TimeSpan? keepTime, string? color, CancellationToken ct)
    {
        return ToViewModel(await eventCategoryFacade.CreateAsync(serverId, name, keepTime, color, ct));
    }

    public async Task RemoveAsync(IReadOnlyList<EventCategoryViewModel> categories, CancellationToken ct)
    {
        // A removal DTO carries the server, id and name of each category.
        await eventCategoryFacade.RemoveAsync(categories.Convert(c => new EventCategoryRemoveDto(c.ServerId, c.EventCategoryId, c.Name)), ct);
    }

    private async Task<IReadOnlyList<EventCategoryViewModel>> GetAllEventCategoryViewModelsFromServerAsync(ServerId serverId, CancellationToken ct)
    {
        var eventCategoriesDto = await eventCategoryFacade.GetAllAsync(serverId, ct);
        return eventCategoriesDto.Convert(ToViewModel);
    }

    private static EventCategoryViewModel ToViewModel(EventCategoryDto dto)
    {
        return new EventCategoryViewModel(dto);
    }

    private static EventCategoryUpdateDto ToUpdateDto(EventCategoryViewModel model, string? newName, bool hasNewColor, string? newColor, bool hasNewKeepTime, TimeSpan? newKeepTime)
    {
        // A null name keeps the model's name, and each flag picks the new or the current value.
        // Example: model "Alarm" with 30 days and a colour, newName null, hasNewColor false,
        // hasNewKeepTime true with 7 days gives "Alarm", the same colour and 7 days. Flag true
        // with a null value clears that field.
        return new EventCategoryUpdateDto(model.ServerId, model.EventCategoryId, newName?? model.Name, hasNewColor? newColor: model.Color, hasNewKeepTime? newKeepTime: model.KeepTime);
    }
}
