/*
 * Registers the in-process caches as singletons, so one instance of each lives for the whole
 * application and its contents are shared by every request and message consumer that resolves it.
 */
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Destination.Dto;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Site.Services;
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Core.Zone.Cache;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.ServiceRegistrations;

public static class CacheRegistrator
{
    public static IServiceCollection RegisterCaches(this IServiceCollection services)
    {
        services.AddSingleton<IZoneCache, ZoneCache>();

        //Caches
        services.AddSingleton<IDtoCache<AudioFileDto>, DtoCache<AudioFileDto>>();
        // Each IDtoCache registration closes the same generic DtoCache over a different DTO type,
        // so each type gets its own independent singleton instance.
        services.AddSingleton<IDtoCache<VolumeControllerDto>, DtoCache<VolumeControllerDto>>();
        services.AddSingleton<IDtoCache<DeviceDto>, DtoCache<DeviceDto>>();
        services.AddSingleton<IDtoCache<DestinationDto>, DtoCache<DestinationDto>>();
        services.AddSingleton<IDtoCache<BaseTriggerInstanceDto>, DtoCache<BaseTriggerInstanceDto>>();
        services.AddSingleton<IDtoCache<AudioSessionDto>, DtoCache<AudioSessionDto>>();
        // SiteService is registered alongside the caches as a singleton, so it shares their
        // application lifetime.
        services.AddSingleton<ISiteService, SiteService>();
        return services;
    }
}
