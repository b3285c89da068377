/*
 * Search criteria for recordings: a set of camera ids, a UTC search window, an optional requested
 * clock position and an optional display window. No shown method changes an instance after
 * construction. Every day-stepping, date, display and camera method builds a new instance through
 * one of three private helpers. The date and camera helpers carry over the clock position but not
 * the display window, so any such change clears it. The constructor requires each given timestamp
 * to be null or UTC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Common;

namespace Client.Recording.WorkspaceRecordings.Searcher {
    public class RecordingSearchCriteria {
        public RecordingSearchCriteria(IEnumerable<CameraId> cameraIds, DateTime? startDateTimeUtc = null, DateTime? endDateTimeUtc = null,
            DateTime? requestedClockPositionUtc = null, DateTime? startDisplayDateTimeUtc = null, DateTime? endDisplayDateTimeUtc = null) {

            // Each optional timestamp must be null or pass IsUtc. The copy helpers pass this
            // instance's own values back in, so every value stored here has to pass the same
            // check.
            Parameter.Requires(startDateTimeUtc == null || startDateTimeUtc.Value.IsUtc());
            Parameter.Requires(endDateTimeUtc == null || endDateTimeUtc.Value.IsUtc());
            Parameter.Requires(requestedClockPositionUtc == null || requestedClockPositionUtc.Value.IsUtc());
            Parameter.Requires(startDisplayDateTimeUtc == null || startDisplayDateTimeUtc.Value.IsUtc());
            Parameter.Requires(endDisplayDateTimeUtc == null || endDisplayDateTimeUtc.Value.IsUtc());

            // Distinct is deferred. CameraIds therefore re-runs over the caller's sequence each
            // time it is enumerated, and a repeated id is seen only once.
            CameraIds = cameraIds.Distinct();
            // A missing start or end widens the window to the full DateTime range. The range is
            // marked UTC so that NewDisplayDateTimeInterval and the camera helpers can pass it
            // back through the checks above.
            StartDateTimeUtc = startDateTimeUtc ?? DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
            EndDateTimeUtc = endDateTimeUtc ?? DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);
            RequestedClockPositionUtc = requestedClockPositionUtc;
            StartDisplayDateTimeUtc = startDisplayDateTimeUtc;
            EndDisplayDateTimeUtc = endDisplayDateTimeUtc;
        }

        public IEnumerable<CameraId> CameraIds { get; private set; }

        public DateTime StartDateTimeUtc { get; private set; }

        public DateTime EndDateTimeUtc { get; private set; }

        public DateTime? RequestedClockPositionUtc { get; private set; }

        public DateTime? StartDisplayDateTimeUtc { get; private set; }

        public DateTime? EndDisplayDateTimeUtc { get; private set; }

        public RecordingSearchCriteria NextDay() {
            // Snaps the start to local midnight, expressed in UTC. For example, in a UTC+1 zone,
            // 14:30 UTC is 15:30 local; that day's local midnight is 23:00 UTC on the day before.
            var currentDateTimeUtc = StartDateTimeUtc.ToLocalTime().Date.ToUniversalTime();
            var nextDateTimeUtc = currentDateTimeUtc + TimeSpan.FromDays(1);
            // Adding 24 hours lands one hour off local midnight when the DST state differs between
            // the two midnights. The adjustment corrects this, for example by adding one hour when
            // leaving DST makes the local day 25 hours long.
            nextDateTimeUtc += DaylightSavingAdjustment(currentDateTimeUtc, nextDateTimeUtc);
            // The end is a plain 24 hours after the new start, with no DST correction.
            var nextEndTimeUtc = nextDateTimeUtc + TimeSpan.FromDays(1);

            return GetRecordingSearchCriteriaWithNewDates(nextDateTimeUtc, nextEndTimeUtc);
        }

        public RecordingSearchCriteria PreviousDay() {
            var currentDateTimeUtc = StartDateTimeUtc.ToLocalTime().Date.ToUniversalTime();
            var previousDateTimeUtc = currentDateTimeUtc - TimeSpan.FromDays(1);
            // Stepping back from standard time into DST makes the earlier local day 25 hours long.
            // Here the helper returns minus one hour, for example turning 23:00 UTC into 22:00 UTC
            // for a UTC+2 midnight.
            previousDateTimeUtc += DaylightSavingAdjustment(currentDateTimeUtc, previousDateTimeUtc);
            var previousEndTimeUtc = previousDateTimeUtc + TimeSpan.FromDays(1);

            return GetRecordingSearchCriteriaWithNewDates(previousDateTimeUtc, previousEndTimeUtc);
        }

        /// <summary>
        /// Unlike the day steps, the start is not snapped to midnight, and it must already be UTC
        /// to pass the constructor checks.
        /// </summary>
        public RecordingSearchCriteria NewDate(DateTime newStartTime) {
            var newEndTime = newStartTime.AddDays(1);
            return GetRecordingSearchCriteriaWithNewDates(newStartTime, newEndTime);
        }

        public RecordingSearchCriteria NewDateTimeInterval(DateTime newStartTime, DateTime newEndTime) {
            return GetRecordingSearchCriteriaWithNewDates(newStartTime, newEndTime);
        }

        public RecordingSearchCriteria NewDisplayDateTimeInterval(DateTime newDisplayStartTime, DateTime newDisplayEndTime) {
            return GetRecordingSearchCriteriaWithNewDisplayDates(newDisplayStartTime, newDisplayEndTime);
        }

        public RecordingSearchCriteria NewCameras(IEnumerable<CameraId> cameraIds) {
            return GetRecordingSearchCriteriaWithNewCameras(cameraIds);
        }

        public RecordingSearchCriteria AddCamera(CameraId cameraId) {
            var newCameraList = CameraIds.ToList();
            if (!newCameraList.Contains(cameraId)) {
                newCameraList.Add(cameraId);
            }

            return GetRecordingSearchCriteriaWithNewCameras(newCameraList);
        }

        public RecordingSearchCriteria RemoveCamera(CameraId cameraId) {
            var newCameraList = CameraIds.ToList();
            // When no id matches, FirstOrDefault yields null and the list is passed on unchanged.
            var removalCameraId = newCameraList.FirstOrDefault(id => id == cameraId);
            if (removalCameraId != null) {
                newCameraList.Remove(removalCameraId);
            }

            return GetRecordingSearchCriteriaWithNewCameras(newCameraList);
        }

        public RecordingSearchCriteria ReplaceCamera(CameraId newCameraId, CameraId oldCameraId) {
            var newCameraList = CameraIds.ToList();
            var idx = newCameraList.IndexOf(oldCameraId);
            // An absent old id means the new id is appended. Otherwise the new id takes the old
            // id's position. A new id that is already present collapses through Distinct.
            if (idx < 0) {
                newCameraList.Add(newCameraId);
            } else {
                newCameraList.RemoveAt(idx);
                newCameraList.Insert(idx, newCameraId);
            }

            return GetRecordingSearchCriteriaWithNewCameras(newCameraList);
        }

        public bool ContainsCameraId(CameraId cameraId) {
            return CameraIds.Contains(cameraId);
        }

        /// <summary>
        /// Both ids must be in the list, since a missing one gives IndexOf -1 and RemoveAt(-1)
        /// throws. For example, swapping A and C in [A,B,C] goes [C,B,C] and then [C,B,A].
        /// </summary>
        public RecordingSearchCriteria SwapCameras(CameraId cameraId1, CameraId cameraId2) {
            var newCameraList = CameraIds.ToList();
            var indexCmr1 = newCameraList.IndexOf(cameraId1);
            var indexCmr2 = newCameraList.IndexOf(cameraId2);
            newCameraList.RemoveAt(indexCmr1);
            newCameraList.Insert(indexCmr1, cameraId2);
            newCameraList.RemoveAt(indexCmr2);
            newCameraList.Insert(indexCmr2, cameraId1);

            return GetRecordingSearchCriteriaWithNewCameras(newCameraList);
        }

        private RecordingSearchCriteria GetRecordingSearchCriteriaWithNewDates(DateTime newStartTime, DateTime newEndTime) {
            // ToList freezes the current camera set so the copy does not re-run this instance's
            // deferred query.
            return new RecordingSearchCriteria(CameraIds.ToList(), startDateTimeUtc: newStartTime, endDateTimeUtc: newEndTime, requestedClockPositionUtc: RequestedClockPositionUtc);
        }

        private RecordingSearchCriteria GetRecordingSearchCriteriaWithNewDisplayDates(DateTime newDisplayStartTime, DateTime newDisplayEndTime) {
            return new RecordingSearchCriteria(CameraIds.ToList(), startDateTimeUtc: StartDateTimeUtc, endDateTimeUtc: EndDateTimeUtc, 
                requestedClockPositionUtc: RequestedClockPositionUtc, startDisplayDateTimeUtc: newDisplayStartTime, endDisplayDateTimeUtc: newDisplayEndTime);
        }

        private RecordingSearchCriteria GetRecordingSearchCriteriaWithNewCameras(IEnumerable<CameraId> newCameraIdList) {
            return new RecordingSearchCriteria(startDateTimeUtc: StartDateTimeUtc, endDateTimeUtc: EndDateTimeUtc, requestedClockPositionUtc: RequestedClockPositionUtc, 
                cameraIds: newCameraIdList);
        }

        private static TimeSpan DaylightSavingAdjustment(DateTime currentDateTime, DateTime nextDateTime) {
            // Compares the DST flags of the two UTC instants in the local zone. Equal flags return
            // zero, and any shift is assumed to be one hour.
            if (TimeZoneInfo.Local.IsDaylightSavingTime(currentDateTime) && !TimeZoneInfo.Local.IsDaylightSavingTime(nextDateTime)) {
                    return TimeSpan.FromHours(1);
                    
            }

            if (TimeZoneInfo.Local.IsDaylightSavingTime(nextDateTime) && !TimeZoneInfo.Local.IsDaylightSavingTime(currentDateTime)) {
                    return -TimeSpan.FromHours(1);
            }

            return TimeSpan.Zero;
        }
    }
}
