using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Marks the frames that lie before the pre-roll time as pre-roll (they are needed to decode from, not to be
    /// shown) and hands every frame on. Frames without a time (DateTime.MinValue) pass unchanged, and so does
    /// everything when the pre-roll time is DateTime.MinValue.
    /// </summary>
    public class FramePreRoller : IWriteFilter<MediaFrame>
    {
        private readonly DateTime preRollTime;

        public FramePreRoller(DateTime preRollTime)
        {
            this.preRollTime = preRollTime;
        }

        public IWriteFilter<MediaFrame> Output { get; set; }

        public void Start()
        {
            Output.Start();
        }

        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem.StartTime != DateTime.MinValue && mediaItem.StartTime < preRollTime && !mediaItem.PreRoll)
            {
                mediaItem = new MediaFrame(mediaItem.MajorFormat, mediaItem.FrameType, true, mediaItem.StartTime, mediaItem.Data, mediaItem.DigitalSignatureValidity);
            }

            Output.Write(mediaItem);
        }

        public void Stop()
        {
            Output.Stop();
        }
    }
}
