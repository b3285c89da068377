/*
 * Event data pairing a drive's DriveInfoData with a sequence of IConfigureDiscoveredCamera items;
 * both values are fixed by the constructor, since the setters are private and nothing else assigns
 * them.
 */
using Client.Discovery;
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Converters;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Storage
{
    internal class StorageChangedEventArgs : EventArgs
    {
        public StorageChangedEventArgs(DriveInfoData driveInfoData, IEnumerable<IConfigureDiscoveredCamera> cameras)
        {
            this.DriveInfoData = driveInfoData;
            this.Cameras = cameras;
        }

        public DriveInfoData DriveInfoData { get; private set; }

        public IEnumerable<IConfigureDiscoveredCamera> Cameras { get; private set; }
    }
}
