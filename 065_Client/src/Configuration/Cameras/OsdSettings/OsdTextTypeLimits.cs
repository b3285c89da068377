/*
 * Decides whether another text OSD of a given text type fits under the camera's per-type limit. A
 * missing limit, or a text type without a limit field, allows adding. Otherwise the count covers
 * only existing OSDs whose OSDType is "Text" and whose text type matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.OsdSettings;

internal static class OsdTextTypeLimits
{
    public static bool HasCapacity(OsdOptionsDto options, IEnumerable<OnvifOsdConfigurationDto>? existingOsds, OsdTextTypeDto textType)
    {
        if (GetMaximum(options, textType) is not { } maximum)
        {
            return true;
        }

        var existingCount = existingOsds?.Count(osd => osd.TextType == textType && string.Equals(osd.OSDType, "Text", StringComparison.OrdinalIgnoreCase)) ?? 0;

        // For example, MaxDateOsds 2 with two Date text OSDs gives 2 < 2, which is false.
        return existingCount < maximum;
    }

    private static int? GetMaximum(OsdOptionsDto options, OsdTextTypeDto textType) => textType switch
    {
        OsdTextTypeDto.Plain => options?.MaxPlainTextOsds,
        OsdTextTypeDto.Date => options?.MaxDateOsds,
        OsdTextTypeDto.Time => options?.MaxTimeOsds,
        OsdTextTypeDto.DateAndTime => options?.MaxDateAndTimeOsds,
        _ => null,
    };
}
