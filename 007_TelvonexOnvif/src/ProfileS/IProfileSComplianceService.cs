/*
 * Decides Profile S compliance either from a given collection of scope URIs or asynchronously from
 * a device.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Onvif.ProfileS
{
    public interface IProfileSComplianceService
    {
        bool IsProfileSCompliant(IReadOnlyCollection<Uri> scopes);
        Task<bool> IsProfileSCompliantAsync(OnvifDevice device, CancellationToken ct);
    }
}
