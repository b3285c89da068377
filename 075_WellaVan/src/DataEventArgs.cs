/*
 * Bundles a byte payload with an optional report ID and the local time at construction for device
 * data events. Array constructors keep the caller's array, while list constructors copy it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaVan
{
    // Event arguments for device communication events
    public class DataEventArgs : EventArgs
    {
        public readonly byte ReportID;
        public readonly byte[] Data;
        public readonly DateTime Timestamp;

        public DataEventArgs(byte[] Data)
        {
            // Constructors without a report ID set it to 0.
            this.ReportID = 0;
            // Only the reference is stored, so later changes to the caller's array show up in
            // Data.
            this.Data = Data;
            this.Timestamp = DateTime.Now;
        }
        public DataEventArgs(byte ReportID, byte[] Data)
        {
            this.ReportID = ReportID;
            this.Data = Data;
            this.Timestamp = DateTime.Now;
        }

        public DataEventArgs(List<byte> Data)
        {
            this.ReportID = 0;
            // ToArray takes a snapshot, so later changes to the list do not affect Data.
            this.Data = Data.ToArray();
            this.Timestamp = DateTime.Now;
        }
        
        public DataEventArgs(byte ReportID, List<byte> Data)
        {
            this.ReportID = ReportID;
            this.Data = Data.ToArray();
            this.Timestamp = DateTime.Now;
        }
    }
}
