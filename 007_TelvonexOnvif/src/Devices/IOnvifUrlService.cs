/*
 * Declares Uri lookup for one of six ServiceType values on a device, plus a parameterless
 * ClearUrlCache.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Onvif.Devices {
    public interface IOnvifUrlService {
        Task<Uri> GetServiceUrlAsync(OnvifDevice device, ServiceType service, CancellationToken ct);
        void ClearUrlCache();
    }

    public enum ServiceType {
        Media,
        Analytics,
        Device,
        Events,
        Imaging,
        Ptz,
    }
}
