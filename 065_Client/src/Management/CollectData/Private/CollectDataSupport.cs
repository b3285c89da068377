/*
 * Combinable flags taken by FilterPresets; Vapix | VapixWop equals 3.
 */
namespace Client.Management.CollectData.Private;

using System;

[Flags]
public enum CollectDataSupport
{
    None = 0,
    Vapix = 1,
    VapixWop = 2,
}
