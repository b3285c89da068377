/*
 * Internal generic contract for running one call against a device's service client of type T at a
 * given Uri. The Func overloads return the delegate's result and the Action overloads return
 * nothing. Two overloads add endpoint reference parameters, and only one of those also takes a
 * send timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Onvif.Events;

namespace Telvonex.Onvif.Common.ServiceCommunication {
    interface IOnvifService<T> {
        Task<TResult> CallAsync<TResult>(
            OnvifDevice device,
            Func<T, TResult> function,
            Uri url,
            CancellationToken ct);

        Task<TResult> CallAsync<TResult>(
            OnvifDevice device,
            Func<T, TResult> function,
            Uri url,
            IReadOnlyList<EndpointReferenceParameter> referenceParameters,
            TimeSpan sendTimeout,
            CancellationToken ct);

        Task CallAsync(
            OnvifDevice device,
            Action<T> action,
            Uri url,
            CancellationToken ct);

        Task CallAsync(
            OnvifDevice device,
            Action<T> action,
            Uri url,
            IReadOnlyList<EndpointReferenceParameter> referenceParameters,
            CancellationToken ct);
    }
}
