namespace WindowsClientApi.DeviceHandling.Certificates
{
    using WindowsClientApi.Common;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Event to be raised when CertficateSettings have been modified and/or removed
    /// </summary>
    [DataContract]
    public class CertficateSettingsChangedEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Intializes a new instance of <see cref="CertficateSettingsChangedEventArgs"/>
        /// </summary>
        public CertficateSettingsChangedEventArgs(Type dataType, int dataHash)
        {
            // The type travels with the event so a listener can tell which settings kind changed
            // without inspecting the payload.
            DataType = dataType;
            // The hash pairs with CreationHash on the settings object, letting a listener match
            // the event to the instance it describes.
            DataHash = dataHash;
        }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <value>The data type.</value>
        [DataMember]
        public Type DataType { get; private set; }

        /// <summary>
        /// Gets the data hash.
        /// </summary>
        /// <value>The data hash.</value>
        [DataMember]
        public int DataHash { get; private set; }
    }
}
