/*
 * Checks Profile S compliance in two ways. A synchronous check works from a read-only collection
 * of scope URIs. An asynchronous, cancellable check starts from an OnvifDevice.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Onvif;
using JetBrains.Annotations;

namespace Telvonex.Net.ProfileS
{
    public interface IProfileSComplianceService
    {
        [PublicAPI]
        bool IsProfileSCompliant(
            [NotNull] IReadOnlyCollection<Uri> scopes);

        [NotNull, ItemCanBeNull, PublicAPI]
        Task<bool> IsProfileSCompliantAsync(
            [NotNull] OnvifDevice device,
            CancellationToken ct);
    }
}
