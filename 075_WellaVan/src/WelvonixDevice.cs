/*
 * Abstract contract for devices, covering connect and disconnect, connection and busy state,
 * byte-list write and read, and events for received data, sent data and lost connections;
 * subclasses supply all of the behaviour.
 */
using System;
using System.Collections.Generic;

namespace WellaVan
{
    // Base class for all devices
    public abstract class WelvonixDevice 
    {
        // Events
        public abstract event OnDataReceivedEventHandler OnDataReceived;
        public abstract event OnDataSendEventHandler OnDataSend;
        
        public abstract event OnConnectionLostEventHandler OnConnectionLost;

        // Connection Management
        public abstract bool Connect();
        /// <summary>
        /// Connect and Disconnect return a success flag rather than throwing.
        /// </summary>
        public abstract bool Disconnect();
        public abstract bool IsConnected { get; }

        // State Management
        public abstract bool IsBusy { get; }

        // Communication Interface
        public abstract void Write( List<Byte> Data);
        public abstract List<Byte> Read();
    }
}
