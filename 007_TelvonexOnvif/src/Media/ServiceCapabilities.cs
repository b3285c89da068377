/*
 * Holds media service capabilities; MaxNumberOfProfiles is null when no limit value was passed to
 * the constructor.
 */
using System;

namespace Telvonex.Onvif.Media
{
    public class ServiceCapabilities
    {
        public ServiceCapabilities(Nullable<int> maxNumberOfProfiles)
        {
            MaxNumberOfProfiles = maxNumberOfProfiles;
        }

        public Nullable<int> MaxNumberOfProfiles { get; private set; }
    }
}
