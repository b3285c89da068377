/*
 * Holds one device's identity and warranty state as a plain data carrier.
 * StorageService.TryGetDeviceWarrantyInfo fills it from the device cache, and
 * StorageService.UpdateAsync turns each instance into a database update record. Identity values
 * are fixed at construction. Firmware, warranty and telemetry fields have setters so they can be
 * changed in place before the update is sent.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Management.DeviceWarranty.Private.Data
{
    internal class DeviceData
    {
        public DeviceData(ServerId serverId, int databaseDeviceId, string macAddress, string model, string firmware, DateTime? warrantyStartDate, DateTime? warrantyExpireDate, bool warrantyExtended, DateTime? warrantyLastSync, DateTime? warrantyPendingReadyPrediction, int warrantyYears, bool warrantyRmaReplacement, bool warrantyNoInfo, string telemetryServerTrackId)
        {
            this.ServerId = serverId;
            this.DatabaseDeviceId = databaseDeviceId;
            this.MacAddress = macAddress;
            this.Model = model;
            this.Firmware = firmware;
            this.WarrantyStartDate = warrantyStartDate;
            this.WarrantyExpireDate = warrantyExpireDate;
            this.WarrantyExtended = warrantyExtended;
            this.WarrantyLastSync = warrantyLastSync;
            this.WarrantyPendingReadyPrediction = warrantyPendingReadyPrediction;
            this.WarrantyYears = warrantyYears;
            this.WarrantyRmaReplacement = warrantyRmaReplacement;
            this.WarrantyNoInfo = warrantyNoInfo;
            TelemetryServerTrackId = telemetryServerTrackId;
        }

        /// <summary>
        /// StorageService.UpdateAsync casts this to Guid when it builds the database record, and
        /// that value identifies the server the update belongs to.
        /// </summary>
        public ServerId ServerId { get; }

        public int DatabaseDeviceId { get; }

        public string MacAddress { get; }

        public string Model { get; }

        public string Firmware { get; set; }

        public DateTime? WarrantyStartDate { get; set; }

        public DateTime? WarrantyExpireDate { get; set; }

        public bool WarrantyExtended { get; set; }

        public DateTime? WarrantyLastSync { get; set; }

        public DateTime? WarrantyPendingReadyPrediction { get; set; }

        public int WarrantyYears { get; set; }

        public bool WarrantyRmaReplacement { get; set; }

        public bool WarrantyNoInfo { get; set; }

        /// <summary>
        /// StorageService.UpdateAsync does not copy this into the database update record, and the
        /// same holds for Firmware, MacAddress and Model.
        /// </summary>
        public string TelemetryServerTrackId { get; set; }
    }
}
