/*
 * Passes MPEG-4 frames through as single RTP payloads without fragmenting them. An oversized sync
 * frame is dropped and logged, and that sets a flag that also drops every following non-sync frame
 * until a sync frame fits in Mtu again. An empty list means the frame was dropped.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Logging;

namespace MediaServer.RtpMpeg4
{    
    class RtpMpeg4PayloadBuilder
    {
        private const int MinMtu = 4096;
        private const int MaxMtu = 65000;

        private int mtu = MaxMtu;
        /// <summary>
        /// Set when a sync frame was too large, and cleared only by the next sync frame that fits.
        /// </summary>
        private bool dropUntilNextSyncFrame = false;

        public int Mtu
        {
            get { return mtu; }
            set { mtu = Math.Min(MaxMtu, Math.Max(MinMtu, value)); }
        }

        public List<byte[]> BuildPayload(byte[] mpeg4Frame, bool isSyncFrame)
        {
            var buffers = new List<byte[]>();
            if (isSyncFrame)
            {
                if (mpeg4Frame.Length <= mtu)
                {
                    dropUntilNextSyncFrame = false;
                    buffers.Add(mpeg4Frame);
                }
                else
                {
                    Log.Error("Dropping frame since no MPEG4 fragmentizer has been implemented. Frame size: {0}", mpeg4Frame.Length);
                    dropUntilNextSyncFrame = true;
                }
            }
            else if (!dropUntilNextSyncFrame && mpeg4Frame.Length <= mtu)
            {
                buffers.Add(mpeg4Frame);
            }

            return buffers;
        }
    }
}
