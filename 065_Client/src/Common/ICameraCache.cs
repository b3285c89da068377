namespace Client.Common
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Recording;
    using CA.Core.FeatureToggling;
    using CA.Core.Localization;

    /// <summary>
    /// What callers use of <see cref="CameraCache"/>.
    /// </summary>
    public interface ICameraCache : IBaseCache
    {
        event EventHandler<EventArgs> FlushPerformed;

        event EventHandler<CamerasAddedEventArgs> CamerasAdded;

        event EventHandler<CamerasChangedEventArgs> CamerasChanged;

        event EventHandler<CamerasDeletedEventArgs> CameraDeleted;

        event EventHandler<RecordingStateChangedEventArgs> RecordingStateChanged;

        ObservableCameraCollection List { get; }

        CollectionView AccessibleCameras { get; }

        CameraModel FindById(CameraId id);

        CameraModel FindByIndex(int index);
    }
}
