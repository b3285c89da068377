using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Process;

namespace Client.Views.Cache {

    /// <summary>
    /// This service is used to handle a cache of all cameras that exist on the server.
    /// The service uses a ping mechanism to check that the connection to the server is still up.
    /// If there is no connection the session to the server is flushed, this is done to indicate
    /// that the data is not up to date. When the client can make a connection again the all data
    /// for the server is recreated.
    /// </summary>
    public interface ICameraCacheService {
        /// <summary>
        /// Occurs when [flush performed].
        /// </summary>
        event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        /// <summary>
        /// Occurs when [cameras added].
        /// </summary>
        event EventHandler<CamerasAddedEventArgs> CamerasAdded;

        /// <summary>
        /// Occurs when [cameras changed].
        /// </summary>
        event EventHandler<CamerasChangedEventArgs> CamerasChanged;

        /// <summary>
        /// Occurs when [camera deleted].
        /// </summary>
        event EventHandler<CamerasDeletedEventArgs> CameraDeleted;

        /// <summary>
        /// Raised when a cached camera's recording state changes.
        /// </summary>
        event EventHandler<RecordingStateChangedEventArgs> RecordingStateChanged;

        /// <summary>
        /// Gets a list of all the cameras that are accessible.
        /// </summary>
        IEnumerable<CameraModel> AccessibleCameras { get; }

        /// <summary>
        /// Gets a list of all the cameras that are added.
        /// </summary>
        IEnumerable<CameraModel> CameraList { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is flushed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is flushed; otherwise, <c>false</c>.
        /// </value>
        bool IsFlushed { get; }

        /// <summary>
        /// This method is used to start the server ping and also to add all cameras to the cache.
        /// </summary>
        void Start();

        /// <summary>
        /// This method is used to stop the server ping and also to flush all cameras from the cache.
        /// </summary>
        void Stop();

        /// <summary>
        /// Returns the camera-model that corresponds to the camera given as an argument.
        /// If the camera does not exist in the collection, the value <c>null</c> returned.
        /// </summary>
        /// <param name="id"> The id. </param>
        /// <returns> The <see cref="CameraModel"/>. </returns>
        CameraModel FindById(CameraId id);

        /// <summary>
        /// Determines whether the specified server id is flushed on server.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <returns>True if flushed, otherwise false.</returns>
        bool IsFlushedOnServer(ServerId serverId);

        /// <summary>
        /// Clears all cameras from the collection.
        /// </summary>
        void Clear();
    }
}
