/*
 * Counts received video frames and works out how many frames are missing from the timestamps,
 * using the first frame's time and the target frame duration. Each inferred missing frame adds a
 * sample of 100 and each received frame a sample of 0, so the average of the list is the
 * frame-loss percentage. Loss analysis runs only when the target duration is positive.
 */
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Streaming
{
    class VideoAnalyser
    {
        double targetFrameDuration;

        int totReceivedFrames = 0;
        int totMissingFrames = 0;
        long totReceivedBytes;
        double lastTimestamp;
        double firstTimestamp;

        /// <summary>
        /// Stays at Ticks 0 until the first sample needs a time; it is then fixed to the wall clock
        /// and anchors every later timestamp.
        /// </summary>
        DateTime initialTime;

        SampleList frameLossSampleList;

        public VideoAnalyser(double targetFrameDuration, DateTime startTime)
        {
            Reset();

            this.targetFrameDuration = targetFrameDuration;
            this.frameLossSampleList = new SampleList(startTime);
        }

        public double FrameLoss
        {
            get
            {
                // Gives a fraction, not a percentage; for example 2 missing and 98 received gives
                // 0.02.
                double totFrames = totReceivedFrames + totMissingFrames;
                if (totFrames > 0)
                {
                    return 1.0 * totMissingFrames / totFrames;
                }
                return 0.0;
            }
        }

        public IEnumerable<Measurable> Measurables 
        {
            get
            {
                var measurables = new List<Measurable>();

                // The received count is always reported; the missing count and loss list only once
                // any loss sample exists.
                measurables.Add(new Measurable("received_frames", "frames", totReceivedFrames));

                if (frameLossSampleList.Count > 0)
                {
                    measurables.Add(new Measurable("missing_frames", "frames", totMissingFrames));
                    measurables.Add(new Measurable("frame_loss", "%", frameLossSampleList, Reports.ValueType.Average));
                }
                
                return measurables;
            }
        }
        
        /// <summary>
        /// Clears the counters and timestamps but leaves the sample list and initialTime as they
        /// are.
        /// </summary>
        public void Reset()
        {
            totReceivedBytes = 0;
            totReceivedFrames = 0;
            totMissingFrames = 0;

            firstTimestamp = -1;
            lastTimestamp = -1;
        }

        public void AddVideoFrame(double timestamp, int size)
        {
            if (totReceivedFrames == 0)
            {
                firstTimestamp = timestamp;
            }
            else if (targetFrameDuration > 0)
            {
                // Frame loss analysis

                var expectedTimestamp = firstTimestamp + targetFrameDuration * totReceivedFrames;
                // The missing total is recomputed from the overall drift, not added per gap; for
                // example with the first frame at 0, a duration of 0.04 and 10 frames received, a
                // frame at 0.48 is expected at 0.40, so the drift is 0.08 and the missing total is
                // 2.
                var diff = timestamp - expectedTimestamp;

                int oldMissingFrames = totMissingFrames;

                totMissingFrames = (int)Math.Max(0, diff / targetFrameDuration);

                // Only an increase over the previous total adds samples; when the drift shrinks
                // the total falls and no 100 samples are added.
                int missingDelta = totMissingFrames - oldMissingFrames;

                for (int i = 0; i < missingDelta; i++)
                {
                    // The missing frames are placed one duration apart before this frame; with a
                    // delta of 2 and a timestamp of 0.48 they fall at 0.40 and 0.44.
                    var missingTimestamp = timestamp - (missingDelta - i) * targetFrameDuration;
                    
                    var dateTime = GetTimeFromTimestamp(missingTimestamp);

                    frameLossSampleList.Add(new Sample(dateTime, 100.0)); 
                }

                var frameTimestamp = GetTimeFromTimestamp(timestamp);
                frameLossSampleList.Add(new Sample(frameTimestamp, 0.0)); 

                // Warns when the frame arrives more than 10 seconds later than expected.
                if (diff > 10)
                {
                    Log.Warn("Exceptional frame-loss detected");
                }
            }

            lastTimestamp = timestamp;
            totReceivedBytes += size;
            totReceivedFrames++;
        }

        DateTime GetTimeFromTimestamp(double timestamp)
        {
            // A zero tick count means initialTime has never been set.
            if (initialTime.Ticks == 0) 
            {
                initialTime = DateTime.Now;
            }

            return initialTime + TimeSpan.FromSeconds(timestamp);
        }
    }
}
