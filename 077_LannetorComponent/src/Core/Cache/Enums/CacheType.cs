/*
 * Identifies the caches whose initialized flags are tracked by the cache state manager; each
 * member's Description holds a resource key.
 */
using System.ComponentModel;

namespace Lannetor.Component.Core.Cache.Enums;

public enum CacheType
{
    [Description("Resource.Value.Target")]
    Target,

    [Description("Resource.Value.AudioFile")]
    AudioFile,

    [Description("Resource.Value.VolumeController")]
    VolumeController,

    [Description("Resource.Value.AudioSession")]
    AudioSession,

    [Description("Resource.Value.Device")]
    Device,

    [Description("Resource.Value.TargetDevices")]
    TargetDevices,
}
