/*
 * Serves the basic storage and playback operations of the storage web service: capabilities,
 * recording attributes, listings of recordings, blocks and sources, deletion locks, and playback
 * URIs. Most public operations first check a development feature toggle, then resolve the caller's
 * session identity, open a legacy database session and check permissions before reading anything.
 * Recordings are addressed by tokens holding a decimal recording id, parsed by GetRecordingId, and
 * cameras by tokens holding a decimal camera id. Locks are stored as bookmarks with RecordingLock
 * set; they are written or removed inside a transaction that is committed before the audit entry
 * is written. Playback passes the request to the media server service and turns its status into
 * faults, with private mappers converting transport chains in both directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Telvonex.CameraStationApi.Storage;
using Telvonex.CameraStationApi.Utility;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.CameraStationApi.WebServiceFacades.Storage.Helper;
using Castle.Core.Logging;
using CA.Core;
using CA.Core.Extensions;
using CA.Core.FeatureToggling;
using CA.Core.FheContainer;
using CA.Core.Text;
using WindowsClientApi.Common.LogHandling.Dtos;
using Server.Common.AdvancedConfiguration;
using Server.Common.Remoting;
using Server.Common.Transactions;
using Server.Common.UserHandling;
using Server.Streaming.MediaStreamingClient.Private.Adapters.Persistence;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.Recording;
using Server.Video.Bookmarks.Private.Adapters.Persistence;
using Server.Video.Recording.TimeUtility;
using DetailedLogType = WindowsClientApi.Common.LogHandling.Dtos.DetailedLogType;
using Server.Video.Recording.Private.Adapters.Persistence;
using Server.Common.DatabaseHandling;
using Telvonex.Core.Logging;
using Telvonex.Core.Contracts;
using WindowsClientApi.Common.ConfigAPI.Dto;
using Lock = Telvonex.CameraStationApi.Storage.Lock;
using System.Threading;
using System.Xml;
using MediaServer.Services;

namespace Telvonex.CameraStationApi.WebServiceFacades.Storage
{
    /// <summary>
    /// Implementation of the storage webservice
    /// </summary>
    public partial class StorageService
    {
        #region StoragePlayback implementation
        /// <summary>
        /// Reports version 1.0, scheduling as unsupported, and fixed service address names; it
        /// reads no database state, so the feature toggle is the only check that can make it fail.
        /// </summary>
        public Capabilities GetCapabilities()
        {
            // The SDK storage basic feature toggle is checked before any session or database work,
            // as in the other operations of this part.
            developmentFeatures.SdkStorageBasicEnabled.ThrowIfFeatureToggled();

            var versions = new[]
            {
                new Telvonex.CameraStationApi.Storage.Version { Major = 1, Minor = 0 }
            };

            var caps = new Capabilities
            {
                VersionsSupported = versions,  
                Scheduler = new SchedulerCapabilities { Scheduling = false, XAddr = "IStorageScheduler"},
                Playback = new PlaybackCapabilities {XAddr = "IPlayback"}
            };

            return caps;
        }

        /// <summary>
        /// Builds the attributes of one recording from its stored row: the camera id as source
        /// token, the start and stop times, the rule name as content, and mapped encodings;
        /// framerate and quality are always 0. GetRecordingInformation calls this for every listed
        /// recording, so each listed item opens its own read session and repeats the permission
        /// check.
        /// </summary>
        public virtual RecordingAttributes GetRecordingAttributes(string RecordingToken)
        {
            developmentFeatures.SdkStorageBasicEnabled.ThrowIfFeatureToggled();

            // This calls the remoting service directly, so a missing session surfaces as the
            // remoting service's own exception rather than the UnauthorizedAccess fault produced
            // by the private wrapper.
            var sessionIdentity = remotingService.GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                userService.AssertIdentityHasPermission(UserPermission.AccessRecordedVideo, sessionIdentity);

                // A token such as "abc" fails here with InvalidRecordingToken before any lookup;
                // "42" becomes recording id 42.
                var recordingId = GetRecordingId(RecordingToken);
                var recordingVO = recordingRepository.TryGetRecording(recordingId, session);

                // An unknown recording id and a recording without a camera both end up as an
                // internal device error, not as an invalid token.
                if (recordingVO?.CameraId == null)
                    throw CameraStationFaultException.InternalDeviceError("Missing recording attributes.");

                var content = recordingRepository.TryGetRuleName(recordingId, session);

                var attributes = new Telvonex.CameraStationApi.Storage.RecordingAttributes
                {
                    SourceToken = ((int)recordingVO.CameraId).ToString(CultureInfo.InvariantCulture),
                    StartTime = recordingVO.StartTime,
                    StopTime = recordingVO.StopTime,
                    Content = content,
                    VideoAttributes = new VideoAttributes
                    {
                        Framerate = 0,
                        Quality = 0,
                        Encoding = VideoEncodingMapping(recordingVO.VideoFormat)
                    },
                    AudioAttributes = new AudioAttributes
                    {
                        Encoding = AudioEncodingMapping(recordingVO.AudioFormat)
                    }
                };

                return attributes;
            }
        }

        /// <inheritdoc/>
        [Obsolete("Please do not use for other than the SDK.")]
        public virtual RecordingInformationList ListRecordings(
            Telvonex.CameraStationApi.Storage.Filter Filter,
            int Skip,
            int Take)
        {
            // Lists recordings of the cameras named in the filter that overlap the filter's time
            // range, skipping cameras not in VAPIX mode and recordings without video.
            developmentFeatures.SdkStorageBasicEnabled.ThrowIfFeatureToggled();

            Log.Info("Start search recordings - begin");

            SearchCriteria searchCriteria;

            // The filter is resolved in its own read session before the identity and permission
            // checks, so a bad filter is reported as a filter fault even for a caller without a
            // session or permission; at least one SourceToken is required.
            using (var session = database.Legacy.BeginReadSession())
            {
                searchCriteria = GetSearchCriteria(session, Filter);
            }

            var sessionIdentity = remotingService.GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                userService.AssertIdentityHasPermission(UserPermission.AccessRecordedVideo, sessionIdentity);

                IReadOnlyList<CameraId> cameraIds;

                try
                {
                    // Each camera reference is read again in the second session and only VAPIX
                    // cameras are kept; any non-fatal failure here, such as a camera that cannot
                    // be found, ends the call with an empty list instead of a fault.
                    cameraIds = searchCriteria.Cameras
                            .Select(cameraReference => cameraReference.Camera.GetValueObject(session))
                            .Select(cameraVO => (CameraId)cameraVO.Id)
                            .Where(IsVapix)
                            .ToList();
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Camera could not be found in database. {e}");
                    return new RecordingInformationList();
                }

                // Without NewerThan or OlderThan operands the interval spans DateTime.MinValue to
                // DateTime.MaxValue, so every recording of the cameras overlaps.
                var timeInterval = new TimeInterval(searchCriteria.StartTime, searchCriteria.EndTime);
                var overlappingRecordings = GetOverlappingRecordings(cameraIds, timeInterval, session);

                // Recordings with VideoFormat.None are dropped before GetRecordingAttributes would
                // map their video format; ToList materialises the results so counting and paging
                // below do not build each item again.
                IEnumerable<Telvonex.CameraStationApi.Storage.RecordingInformation> recordingInformation = overlappingRecordings
                    .Where(recording => recording.VideoFormat != VideoFormat.None)
                    .Select(recording => GetRecordingInformation(recording, timeInterval, session))
                    .ToList();

                if (!recordingInformation.Any())
                {
                    Log.Warn($"Could not find any recordings");
                    return new RecordingInformationList();
                }

                // Total counts every matching recording before paging.
                var total = recordingInformation.Count();

                // A Skip or Take of zero or less leaves that side unpaged: with 10 results, Skip 3
                // and Take 0 return 7 items with Taken 7 and Total 10; Skipped echoes the
                // requested value.
                if (Skip > 0)
                {
                    recordingInformation = recordingInformation.Skip(Skip);
                }

                if (Take > 0)
                {
                    recordingInformation = recordingInformation.Take(Take);
                }

                return new RecordingInformationList
                {
                    RecordingInformation = recordingInformation.ToArray(),
                    Skipped = Skip,
                    Taken = recordingInformation.Count(),
                    Total = total
                };
            }
        }

        /// <summary>
        /// Lists the stored files of the recordings named in the filter as blocks; a null filter
        /// returns an empty list with zero counts, while non-RecordingToken operands or unknown ids
        /// make GetRecordingIds throw.
        /// </summary>
        public virtual RecordingBlockInformationList ListRecordingBlocks(
            Telvonex.CameraStationApi.Storage.Filter Filter,
            int Skip,
            int Take)
        {
            developmentFeatures.SdkStorageBasicEnabled.ThrowIfFeatureToggled();

            var sessionIdentity = remotingService.GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                userService.AssertIdentityHasPermission(UserPermission.AccessRecordedVideo, sessionIdentity);

                IList<RecordingId> recordingIds = null;

                if (Filter != null)
                {
                    recordingIds = GetRecordingIds(Filter, session);
                }

                if (recordingIds == null || !recordingIds.Any())
                {
                    Log.Info("ListRecordingBlocks ended - no valid recording id");

                    return new RecordingBlockInformationList { Total = 0, Skipped = 0, Taken = 0 };
                }

                var blockList = new List<RecordingBlockInformation>();
                var temp = 0;

                // Blocks are appended recording by recording in filter order, and paging applies
                // to the combined list: with 3 files in the first recording and 2 in the second,
                // Skip 2 and Take 2 return the third file of the first and the first file of the
                // second, with Total 5.
                foreach (var recordingId in recordingIds)
                {
                    var files = recordingRepository.GetFiles(recordingId, session);

                    blockList.AddRange(files.Select(file => ToRecordingBlock(file, recordingId)));
                }

                // temp holds the block count before paging and is reported as Total.
                temp += blockList.Count;

                IEnumerable<RecordingBlockInformation> tempBlocks = blockList.ToArray();

                if (Skip > 0)
                {
                    tempBlocks = tempBlocks.Skip(Skip);
                }

                if (Take > 0)
                {
                    tempBlocks = tempBlocks.Take(Take);
                }

                return new RecordingBlockInformationList
                {
                    Total = temp,
                    Skipped = Skip,
                    Taken = tempBlocks.Count(),
                    RecordingBlockInformation = tempBlocks.ToArray(),
                };
            }
        }

        /// <summary>
        /// Lists cameras as recording sources; unlike the other listings a null filter lists every
        /// camera, and the private session wrapper turns a missing session into an
        /// UnauthorizedAccess fault.
        /// </summary>
        public virtual RecordingSourceList ListSources(Telvonex.CameraStationApi.Storage.Filter Filter, int Skip, int Take)
        {
            developmentFeatures.SdkStorageBasicEnabled.ThrowIfFeatureToggled();

            var returningList = new RecordingSourceList();
            IList<CameraVO> vol = null;

            var sessionIdentity = GetCurrentSessionIdentityOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {

                if (Filter != null)
                {
                    // ToCameraVOList returns null when the filter has no IncludeFunctions, which
                    // also falls through to listing all cameras; an empty IncludeFunctions array
                    // yields an empty list and so no sources.
                    vol = ToCameraVOList(session, Filter);
                }

                IList<RecordingSource> cameraList = new List<RecordingSource>();
                if (vol == null)
                {
                    vol = session.Query<CameraVO>().ToList();
                }

                // Privileges for all candidate cameras are fetched in one call; cameras the caller
                // cannot access are skipped, and the remaining ones are built into sources before
                // the VAPIX test decides which are kept.
                foreach (var keyValuePair in userService.GetCameraPrivileges(vol.Select(c => (CameraId)c.Id), sessionIdentity))
                {
                    if (!keyValuePair.Value.HasAccess) continue;

                    // The privilege key is matched back to its camera by id; First throws
                    // InvalidOperationException if no camera has that id.
                    var recordingSource = ToRecordingSource(session, vol.First(c => c.Id == (int)keyValuePair.Key));
                    if (IsVapix(keyValuePair.Key))
                    {
                        Log.Debug("List sources sources - Source: {0}", recordingSource.token);
                        cameraList.Add(recordingSource);
                    }
                }

                returningList.Total = cameraList.Count();

                // Skipped is taken from what was actually removed, so 5 sources with Skip 8 leave
                // none and report Skipped 5.
                cameraList = cameraList.Skip(Skip).ToList();
                returningList.Skipped = returningList.Total - cameraList.Count;

                cameraList = cameraList.Take(Take).ToList();

                returningList.Taken = cameraList.Count;

                // The contract type exposes an array, so the paged list is copied into one of
                // exactly the right length.
                returningList.RecordingSources = new RecordingSource[cameraList.Count];
                cameraList.CopyTo(returningList.RecordingSources, 0);

                Log.Debug("List cameras - found {0} sources", cameraList.Count);
            }

            return returningList;
        }

        /// <inheritdoc/>
        public virtual void SetUserData(
            string RecordingToken,
            string UserData)
        {
            // SetUserData and GetUserData always throw OperationNotImplemented, with no toggle,
            // session or permission check.
            throw CameraStationFaultException.OperationNotImplemented("SetUserData has been deprecated. Contact Contoso PRIRORIO support for help at https://www.contoso.example/support/helpdesk");
        }

        public virtual string GetUserData(string RecordingToken)
        {
            throw CameraStationFaultException.OperationNotImplemented("GetUserData has been deprecated. Contact Contoso PRIRORIO support for help at https://www.contoso.example/support/helpdesk");
        }

        /// <summary>
        /// Locks a recording by inserting a bookmark with RecordingLock set at the recording start
        /// and returns the recording token itself as the lock token, which RemoveLock parses back
        /// as a recording id. Locking an already locked recording returns the token without writing
        /// anything or adding an audit entry.
        /// </summary>
        [Obsolete("Because it uses SetDeletionLock method which is obsolete.")]
        public virtual string AddLock(string RecordingToken, DateTime StartTime, DateTime StopTime)
        {
            developmentFeatures.SdkStorageBasicEnabled.ThrowIfFeatureToggled();
            Log.Info("Set deletion lock - begin");

            var remoteSession = remotingService.GetCurrentSessionInfoOrThrow();
            var sessionIdentity = remotingService.GetCurrentSessionIdentityOrThrow();
            // Permission is checked before any token parsing or database work, so a caller without
            // LockRecordings fails even with a valid token.
            userService.AssertIdentityHasPermission(UserPermission.LockRecordings, sessionIdentity);
            Log.Debug("SetDeletionLock: checked permissions");

            var recordingId = GetRecordingId(RecordingToken);

            DateTime recordingStartTime;
            string cameraName;
            using (var session = database.Legacy.BeginTransaction())
            {
                var recording = recordingRepository.TryGetRecording(recordingId, session);

                if (recording == null)
                {
                    throw CameraStationFaultException.InvalidRecordingToken("Could not find the specified recording.");
                }
                // Only a recording flagged as started or as stopped can be locked; any other state
                // is reported as RecordingInProgress.
                if (!recording.IsStarted && !recording.IsStopped)
                {
                    throw CameraStationFaultException.RecordingInProgress("Unable to lock an ongoing recording.");
                }

                if (HasDeletionLock(recordingId, session))
                {
                    Log.Warn($"Will not add lock because it already exists on {recordingId}");
                    return RecordingToken;
                }

                var cameraVO = session.Read<CameraVO>(recording.CameraId);
                if (cameraVO == null)
                {
                    throw CameraStationFaultException.CameraNotAccessable(
                        "Could not find the camera for the specified recording.");
                }

                // Start time and camera name are copied out so the audit entry can be written
                // after the transaction is disposed.
                recordingStartTime = recording.StartTime;
                cameraName = cameraVO.Name;

                var now = DateTime.Now;

                // ObsoleteRecordingRef ties the bookmark to this recording; the lock query in
                // GetRecordingInformation matches bookmarks on that field as well as on time.
                var bookmark = new BookmarkVO
                {
                    CameraRef = (int)recording.CameraId,
                    CreatedTime = now,
                    Description = SdkBookmarkDescription,
                    LastSaved = now,
                    Name = cameraVO.Name,
                    ObsoleteRecordingRef = (int)recordingId,
                    Time = recording.StartTime,
                    RecordingLock = true
                };

                session.Insert(bookmark);
                // The commit happens before the audit entry, so a failed commit leaves no
                // BookmarkRecordingLocked entry.
                database.Legacy.Commit(session);
            }

            // Arguments after the session alternate key and value, as GetLogKeyValues requires.
            AddUserTriggedEntry(DetailedLogType.BookmarkRecordingLocked, LogCategoryType.Recordings, remoteSession,
                LogKey.Name, cameraName, LogKey.StartDate, recordingStartTime.ToString(CultureInfo.InvariantCulture));

            Log.Info("Set deletion lock - end");

            return RecordingToken;
        }

        /// <summary>
        /// Removes every lock bookmark of the recording; unlike AddLock it does not check the
        /// recording state, and when no lock bookmark exists it still commits and writes the unlock
        /// audit entry.
        /// </summary>
        [Obsolete("Because it uses SetDeletionLock method which is obsolete.")]
        public virtual void RemoveLock(string LockToken)
        {
            developmentFeatures.SdkStorageBasicEnabled.ThrowIfFeatureToggled();
            Log.Info("Set deletion unlock - begin");
            
            var remoteSession = remotingService.GetCurrentSessionInfoOrThrow();
            var sessionIdentity = remotingService.GetCurrentSessionIdentityOrThrow();
            userService.AssertIdentityHasPermission(UserPermission.LockRecordings, sessionIdentity);
            Log.Debug("RemoveDeletionLock: checked permissions");

            var recordingId = GetRecordingId(LockToken);

            DateTime recordingStartTime;
            string cameraName;
            using (var session = database.Legacy.BeginTransaction())
            {
                var recording = recordingRepository.TryGetRecording(recordingId, session);

                if (recording == null)
                {
                    throw CameraStationFaultException.InvalidRecordingToken("Could not find the specified recording.");
                }

                var cameraVO = session.Read<CameraVO>(recording.CameraId);
                if (cameraVO == null)
                {
                    throw CameraStationFaultException.CameraNotAccessable(
                        "Could not find the camera for the specified recording.");
                }

                recordingStartTime = recording.StartTime;
                cameraName = cameraVO.Name;

                foreach (var bookmark in GetBookmarksWithLock(recordingId, session))
                {
                    session.Delete(bookmark);
                }

                database.Legacy.Commit(session);
            }

            AddUserTriggedEntry(DetailedLogType.BookmarkRecordingUnlocked, LogCategoryType.Recordings, remoteSession,
                LogKey.Name, cameraName, LogKey.StartDate, recordingStartTime.ToString(CultureInfo.InvariantCulture));

            Log.Info("Set deletion unlock - end");
        }

        /// <summary>
        /// Concatenates each camera's overlapping recordings in camera order, without removing
        /// duplicates.
        /// </summary>
        private IReadOnlyList<RecordingRecord> GetOverlappingRecordings(IReadOnlyList<CameraId> cameraIds, TimeInterval timeInterval, ILegacyReadSession session)
        {
            var recordings = new List<RecordingRecord>();
            foreach (var cameraId in cameraIds)
            {
                recordings.AddRange(recordingRepository.GetOverlappingRecordings(cameraId, timeInterval, session).ToList());
            }

            return recordings;
        }

        /// <summary>
        /// Counts the files overlapping the interval as recording blocks and uses one query to
        /// decide whether any of them is covered by a lock bookmark.
        /// </summary>
        private Telvonex.CameraStationApi.Storage.RecordingInformation GetRecordingInformation(RecordingRecord recording, TimeInterval timeInterval, ILegacyReadSession session)
        {
            var files = recordingRepository.GetFilesOrderedByStartTime(recording.RecordingId, timeInterval, session).ToList();

            var bookmarksRecordingLockInterval = advancedServerSettingsService.GetValue<TimeSpan>(AdvancedServerSettings.BookmarksRecordingLockInterval);
            // A file of this recording that overlaps the interval matches either when a
            // RecordingLock bookmark on the same camera lies within the configured lock interval
            // of the file, or, since AND binds tighter than OR, when any bookmark's
            // ObsoleteRecordingRef equals the recording id; with a 5 minute interval, a bookmark
            // at 10:00 covers a file from 10:03 to 10:08 because 10:03 is before 10:05 and 10:08
            // is after 9:55.
            var query = Txt.I($@"SELECT 1 FROM {nameof(FileVO)} file
WHERE file.{nameof(FileVO.Recording)} = ?0
  AND file.{nameof(FileVO.StartTime)} < {timeInterval.EndTime.Ticks}
  AND file.{nameof(FileVO.StopTime)} > {timeInterval.StartTime.Ticks}
  AND EXISTS (
      SELECT 1 FROM {nameof(BookmarkVO)} bookmark
      WHERE bookmark.{nameof(BookmarkVO.RecordingLock)} = ?1
        AND file.{nameof(FileVO.CameraRef)} = bookmark.{nameof(BookmarkVO.CameraRef)}
        AND file.{nameof(FileVO.StartTime)} < (bookmark.{nameof(BookmarkVO.Time)} + {bookmarksRecordingLockInterval.Ticks})
        AND file.{nameof(FileVO.StopTime)} > (bookmark.{nameof(BookmarkVO.Time)} - {bookmarksRecordingLockInterval.Ticks})
         OR file.{nameof(FileVO.Recording)}.{nameof(Entity<int>.Id)} = bookmark.{nameof(BookmarkVO.ObsoleteRecordingRef)})");

            // The recording id and true fill ?0 and ?1; only existence matters, so NumberLocks is
            // 0 or 1 however many bookmarks match.
            var hasDeletionLock = session.HqlRecordsQuery<FileVO, bool>(query, (int)recording.Id, true).Any();

            // Size is reported as -1, and a recording whose StopTime still equals
            // RecordingVO.NoStopTime is reported as Partial.
            return new Telvonex.CameraStationApi.Storage.RecordingInformation
            {
                RecordingToken = ((int)recording.RecordingId).ToString(CultureInfo.InvariantCulture),
                RecordingStatus = IsRecordingOngoing(recording) ? RecordingStatus.Partial : RecordingStatus.Available,
                Attributes = GetRecordingAttributes(((int)recording.RecordingId).ToString(CultureInfo.InvariantCulture)),
                NumberRecordingBlocks = files.Count,
                NumberLocks = hasDeletionLock ? 1 : 0,
                Size = -1
            };
        }

        private static bool IsRecordingOngoing(RecordingRecord recording) => recording.StopTime == RecordingVO.NoStopTime;


        /// <summary>
        /// AudioFormat.G711Alaw and PcmUlaw both report G711; any format not listed throws
        /// InvalidOperationException and fails the whole attributes call.
        /// </summary>
        private static AudioEncoding AudioEncodingMapping(AudioFormat audioFormat)
        {
            switch (audioFormat)
            {
                case AudioFormat.None:
                    return AudioEncoding.MPEG_L3;
                case AudioFormat.Pcm:
                    return AudioEncoding.MPEG_L3;
                case AudioFormat.G711Alaw:
                    return AudioEncoding.G711;
                case AudioFormat.Aac:
                    return AudioEncoding.AAC;
                case AudioFormat.PcmUlaw:
                    return AudioEncoding.G711;
                default:
                    throw new InvalidOperationException("invalid audio format: " + audioFormat.ToString());
            }
        }

        /// <summary>
        /// VideoFormat.None is not listed and would throw; ListRecordings removes such recordings
        /// before this mapping is reached.
        /// </summary>
        private static VideoEncoding VideoEncodingMapping(VideoFormat videoFormat)
        {
            switch (videoFormat)
            {
                case VideoFormat.Unknown:
                    return VideoEncoding.Jpeg;
                case VideoFormat.Jpeg:
                    return VideoEncoding.Jpeg;
                case VideoFormat.Mpeg4:
                    return VideoEncoding.Mpeg4;
                case VideoFormat.H264:
                    return VideoEncoding.H264;
                case VideoFormat.H265:
                    return VideoEncoding.H265;
                default:
                    throw new InvalidOperationException("invalid video format: " + videoFormat.ToString());
            }
        }

        /// <summary>
        /// Each stored file becomes one block carrying its owning recording's token and its own
        /// start and stop times, with Size -1.
        /// </summary>
        private RecordingBlockInformation ToRecordingBlock(FileVO fileVO, RecordingId recordingId)
        {
            return new RecordingBlockInformation
            {
                RecordingToken = ((int)recordingId).ToString(CultureInfo.InvariantCulture),
                StartTime = fileVO.StartTime,
                StopTime = fileVO.StopTime,
                Size = -1
            };
        }


        /// <summary>
        /// Returns a playback URI for a recording under the separate playback toggle; the token is
        /// parsed before the transport is checked, and the playback privilege and camera license
        /// are checked before the media server prepares the stream.
        /// </summary>
        public virtual MediaUri GetPlaybackUri(string RecordingToken, Transport Transport)
        {
            developmentFeatures.SdkStoragePlaybackEnabled.ThrowIfFeatureToggled();

            var recordingId = GetRecordingId(RecordingToken);
            if (Transport == null)
                throw CameraStationFaultException.ProtocolNotSupported("Transport must not be null");

            var sessionIdentity = GetCurrentSessionIdentityOrThrow();
            var remoteSession = GetCurrentSessionInfoOrThrow();
            using (var session = database.Legacy.BeginReadSession())
            {
                var recording = recordingRepository.TryGetRecording(recordingId, session);

                if (recording?.CameraId == null)
                    throw CameraStationFaultException.InternalDeviceError("Missing recording attributes.");

                var cameraId = recording.CameraId;

                // Missing playback access and a missing camera license are both reported as
                // InvalidRecordingToken faults.
                var privileges = userService.GetCameraPrivileges(cameraId, sessionIdentity); 
                if (!privileges.HasPlaybackAccess)
                    throw CameraStationFaultException.InvalidRecordingToken("Failed to authorize");

                if (!cameraLicenseService.IsCameraLicensed(cameraId))
                    throw CameraStationFaultException.InvalidRecordingToken("Camera is not licensed");

                var transports = ToTransport(Transport);
                // Audio is requested only when the caller also has audio-in access to the camera.
                var preparedStreamResult = RtspOverHttpService.PreparePlaybackStream(recordingId, transports, privileges.HasAudioInAccess);

                string cameraName;

                // When the camera cannot be found, its numeric id is used as the name in the audit
                // entry.
                if (!CameraCoreService.TryGetCamera(cameraId, session, out var camera))
                    cameraName = ((int)cameraId).ToString(CultureInfo.InvariantCulture);
                else
                    cameraName = camera.Name;

                // The PlaybackStart entry is written before the prepared status is examined, so it
                // is written even when the status below turns into a fault; the start time is
                // converted to UTC first.
                AddUserTriggedEntry(DetailedLogType.PlaybackStart, LogCategoryType.Recordings, remoteSession,
                    LogKey.Name, cameraName, LogKey.StartDate, recording.StartTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture));

                switch (preparedStreamResult.Status)
                {
                    case PreparedStreamStatus.Forbidden:
                        throw CameraStationFaultException.InvalidRecordingToken("Failed to authorize");
                    case PreparedStreamStatus.NotFound:
                        throw CameraStationFaultException.InvalidRecordingToken("Recording not found");
                    case PreparedStreamStatus.UnknownError:
                        throw CameraStationFaultException.InternalDeviceError("Failed, unknown error");
                    case PreparedStreamStatus.NoTransportSpecified:
                        throw CameraStationFaultException.ProtocolNotSupported("No transport specified");
                    case PreparedStreamStatus.UnsupportedTransport:
                        throw CameraStationFaultException.ProtocolNotSupported("Transport not supported");
                    // The default branch covers success and any status not listed above;
                    // XmlConvert writes Timeout as an xsd:duration, so 60 seconds becomes "PT1M".
                    default:
                        return new Telvonex.CameraStationApi.Storage.MediaUri
                        {
                            Uri = preparedStreamResult.Uri.OriginalString,
                            InvalidAfterConnect = preparedStreamResult.InvalidAfterConnect,
                            InvalidAfterReboot = preparedStreamResult.InvalidAfterReboot,
                            Timeout = XmlConvert.ToString(preparedStreamResult.Timeout)
                        };
                }
            }

        }

        /// <summary>
        /// Lists the transports the media server offers, converted to contract transports; a null
        /// result from the media server becomes an empty array.
        /// </summary>
        public virtual GetPlaybackTransportsResponse GetPlaybackTransports(GetPlaybackTransportsRequest request)
        {
            developmentFeatures.SdkStoragePlaybackEnabled.ThrowIfFeatureToggled();

            var transports = RtspOverHttpService.GetTransports();
            return new GetPlaybackTransportsResponse(ToTransportArray(transports));
        }

        /// <summary>
        /// Converts a transport chain recursively, so RTSP tunnelled over HTTP keeps its nesting;
        /// recursion stops at the first transport without a tunnel.
        /// </summary>
        private static MediaServer.Transport ToTransport(Transport transport)
        {
            var response = new MediaServer.Transport(ToTransportProtocol(transport.Protocol));
            if (transport.Tunnel != null)
                response.Tunnel = ToTransport(transport.Tunnel);

            return response;
        }

        /// <summary>
        /// A protocol not listed raises ArgumentException rather than a fault.
        /// </summary>
        private static MediaServer.TransportProtocol ToTransportProtocol(TransportProtocol protocol)
        {
            switch (protocol)
            {
                case TransportProtocol.UDP: return MediaServer.TransportProtocol.UDP;
                case TransportProtocol.HTTP: return MediaServer.TransportProtocol.HTTP;
                case TransportProtocol.TCP: return MediaServer.TransportProtocol.TCP;
                case TransportProtocol.RTSP: return MediaServer.TransportProtocol.RTSP;
                case TransportProtocol.HttpSsl: return MediaServer.TransportProtocol.HttpSsl;
                case TransportProtocol.RtspOverHttp: return MediaServer.TransportProtocol.RtspOverHttp;
                default: throw new ArgumentException("protocol enumeration does not include this type.", nameof(protocol));
            }
        }

        /// <summary>
        /// Returns an empty array for null and converts each entry in order otherwise.
        /// </summary>
        private static Transport[] ToTransportArray(MediaServer.Transport[] transports)
        {
            if (transports == null)
                return new Transport[0];

            var response = new Transport[transports.Length];
            for (int i = 0; i < transports.Length; i++)
            {
                response[i] = ToTransport(transports[i]);
            }
            return response;
        }

        /// <summary>
        /// Converts in the reverse direction, again following the tunnel chain until Tunnel is
        /// null.
        /// </summary>
        private static Transport ToTransport(MediaServer.Transport transport)
        {
            var response = new Transport();
            response.Protocol = ToTransportProtocol(transport.Protocol);

            if (transport.Tunnel != null)
                response.Tunnel = ToTransport(transport.Tunnel);

            return response;
        }

        /// <summary>
        /// A media server protocol not listed raises ArgumentException.
        /// </summary>
        private static TransportProtocol ToTransportProtocol(MediaServer.TransportProtocol protocol)
        {
            switch (protocol)
            {
                case MediaServer.TransportProtocol.UDP: return TransportProtocol.UDP;
                case MediaServer.TransportProtocol.HTTP: return TransportProtocol.HTTP;
                case MediaServer.TransportProtocol.TCP: return TransportProtocol.TCP;
                case MediaServer.TransportProtocol.RTSP: return TransportProtocol.RTSP;
                case MediaServer.TransportProtocol.HttpSsl: return TransportProtocol.HttpSsl;
                case MediaServer.TransportProtocol.RtspOverHttp: return TransportProtocol.RtspOverHttp;
                default: throw new ArgumentException("protocol enumeration does not include this type.", nameof(protocol));
            }
        }
        #endregion
    }
}
