/*
 * Keyed by Uri: read, add-or-overwrite, and remove one OnvifAuthenticationMode per endpoint.
 */
using System;

namespace Telvonex.Onvif.Common.ServiceCommunication.Private {
    interface IAuthenticationModeCacheService {
        OnvifAuthenticationMode Get(Uri uri);
        void AddOrUpdate(Uri uri, OnvifAuthenticationMode authenticationMode);
        void Remove(Uri uri);
    }
}
