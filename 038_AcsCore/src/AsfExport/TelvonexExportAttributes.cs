/*
 * Gathers camera, time range, lens and note values into one record that the constructor sets once
 * and nothing changes afterwards. The byte table is the only value given out through a method
 * rather than a property.
 */
using System;

namespace AcsCore.AsfExport
{
    public class TelvonexExportAttributes
    {
        /// <summary>
        /// Holds the caller's array reference rather than a copy, so later changes the caller makes
        /// to that array show up here.
        /// </summary>
        private readonly byte[] transformTable;

        public TelvonexExportAttributes(string videoPort, string cameraId, string cameraName, uint tiltOrientation,
            string triggerName, DateTime startTime, DateTime stopTime, bool isFisheye, string lensProfile,
            byte[] transformTable, string notes, bool isAudioEnabled)
        {
            VideoPort = videoPort;
            CameraId = cameraId;
            CameraName = cameraName;
            TiltOrientation = tiltOrientation;
            TriggerName = triggerName;
            StartTime = startTime;
            StopTime = stopTime;
            IsFisheye = isFisheye;
            LensProfile = lensProfile;
            this.transformTable = transformTable;
            Notes = notes;
            IsAudioEnabled = isAudioEnabled;
        }

        public string VideoPort { get; }

        public string CameraId { get; }

        public string CameraName { get; }

        public uint TiltOrientation { get; }

        public string TriggerName { get; }

        public DateTime StartTime { get; }

        public DateTime StopTime { get; }

        public bool IsFisheye { get; }

        public string LensProfile { get; }

        public string Notes { get; }

        public bool IsAudioEnabled { get; }

        /// <summary>
        /// Returns the same array held since construction rather than a copy, so a caller that
        /// writes into it changes this object's table.
        /// </summary>
        public byte[] GetTransformTable()
        {
            return transformTable;
        }
    }
}
