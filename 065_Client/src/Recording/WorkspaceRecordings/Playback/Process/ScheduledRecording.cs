/*
 * Marks one point in the playback schedule for a recording: its start, its end, or a continuation
 * at a given time. Time picks the recording's StartTime, the stored continuation time, or its
 * EndTime. Equality, CompareTo and the ordering operators go by Time alone. So an entry for one
 * recording equals an entry for another recording at the same instant. The clock walks a list of
 * these in Time order.
 */
using System;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    public class ScheduledRecording : IComparable<ScheduledRecording>
    {
        private RecordingViewModel recording;
        private bool isStartTime;
        private bool isContinuation;
        private DateTime continuationTime;

        /// <summary>
        /// False makes an end entry, whose Time is the recording's EndTime.
        /// </summary>
        public ScheduledRecording(RecordingViewModel recording, bool isStartTime)
        {
            this.recording = recording;
            this.isStartTime = isStartTime;
            isContinuation = false;
        }

        /// <summary>
        /// Continuation entries carry their own time instead of taking one from the recording.
        /// </summary>
        public ScheduledRecording(RecordingViewModel recording, DateTime continuationTime)
        {
            this.recording = recording;
            isStartTime = false;
            isContinuation = true;
            this.continuationTime = continuationTime;
        }

        public RecordingViewModel Recording
        {
            get
            {
                return recording;
            }

            set
            {
                recording = value;
            }
        }

        /// <summary>
        /// The setters can change the kind after construction. If both flags are true, Time takes
        /// the start branch, since start is checked before continuation.
        /// </summary>
        public bool IsStartTime
        {
            get
            {
                return isStartTime;
            }

            set
            {
                isStartTime = value;
            }
        }

        public bool IsContinuation
        {
            get
            {
                return isContinuation;
            }

            set
            {
                isContinuation = value;
            }
        }

        /// <summary>
        /// Read from the recording on each call, so it follows later changes to the recording's
        /// StartTime or EndTime.
        /// </summary>
        public DateTime Time
        {
            get
            {
                if (isStartTime)
                {
                    return recording.StartTime;
                }
                else if (isContinuation)
                {
                    return continuationTime;
                }
                else
                {
                    return recording.EndTime;
                }
            }
        }

        /// <summary>
        /// Two nulls are equal and one null is unequal; otherwise Equals, which compares times
        /// only.
        /// </summary>
        public static bool operator ==(ScheduledRecording recording1, ScheduledRecording recording2)
        {
            if (ReferenceEquals(recording1, null) && ReferenceEquals(recording2, null))
            {
                return true;
            }

            if (ReferenceEquals(recording1, null) || ReferenceEquals(recording2, null))
            {
                return false;
            }

            return recording1.Equals(recording2);
        }

        public static bool operator !=(ScheduledRecording recording1, ScheduledRecording recording2)
        {
            return !(recording1 == recording2);
        }

        /// <summary>
        /// A null left operand throws NullReferenceException, and so does a null other in
        /// CompareTo.
        /// </summary>
        public static bool operator <(ScheduledRecording recording1, ScheduledRecording recording2)
        {
            return recording1.CompareTo(recording2) < 0;
        }

        public static bool operator >(ScheduledRecording recording1, ScheduledRecording recording2)
        {
            return recording1.CompareTo(recording2) > 0;
        }

        public int CompareTo(ScheduledRecording other)
        {
            return Time.CompareTo(other.Time);
        }

        /// <summary>
        /// Example: A's start entry at 10:00 equals B's end entry at 10:00.
        /// </summary>
        public override bool Equals(object obj)
        {
            ScheduledRecording recording = obj as ScheduledRecording;
            if (recording == null)
            {
                return false;
            }
            else
            {
                return 0 == Time.CompareTo(recording.Time);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            string type;
            if (isStartTime)
            {
                type = "StartTime";
            }
            else if (isContinuation)
            {
                type = "Continuation";
            }
            else
            {
                type = "EndTime";
            }

            // Gives kind, Time and the recording's SequenceId, formatted with the invariant
            // culture.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}", type, Time, recording.SequenceId);
        }
    }
}
