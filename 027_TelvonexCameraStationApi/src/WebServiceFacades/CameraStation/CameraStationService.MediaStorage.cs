/*
 * Implements the media-storage part: reporting disk space, exporting a recording to a server path,
 * and adding, listing and deleting bookmarks. Public methods pass the media-storage toggle, and
 * export and bookmark changes require the AccessRecordedVideo role. ExportRecording checks the
 * path, write access and the time window synchronously and writes the audit entry. It then hands
 * the ASF export to a background thread, so the caller never sees the export's outcome, and
 * failures there are only logged. Bookmark, recording and camera tokens are numeric ids parsed
 * from strings and checked against the database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AcsCore.Export;
using AcsCore.Export.Asf;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Text;
using JetBrains.Annotations;
using Server.Common.FileSystem;
using Server.Common.Transactions;
using Server.Common.UserHandling;
using Server.Video.Bookmarks;
using Server.Video.Bookmarks.Private.Adapters.Persistence;
using Server.Video.CameraCore;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.Recording;
using Server.Video.Recording.Export;
using Server.Video.Recording.Private.Adapters.Persistence;
using Server.Video.Recording.TimeUtility;
using WindowsClientApi.Common.LogHandling.Dtos;
using Server.Video.StorageManagement;
using Server.Video.StorageManagement.Data;
using Server.Video.StorageManagement.StorageIdentification;
using Server.Video.StorageManagement.StorageIdentification.Data;

namespace Telvonex.CameraStationApi.WebServiceFacades.CameraStation
{
    using CameraStation = Telvonex.CameraStationApi.CameraStation;

    public partial class CameraStationService
    {
        /// <summary>
        /// Reports total and free space for each storage drive. A drive that is neither accessible
        /// nor inaccessible is left out, and an inaccessible drive fails the whole call.
        /// </summary>
        public virtual CameraStation.ListStorageSpaceResponse ListStorageSpace(
            CameraStation.ListStorageSpaceRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaStorageEnabled, nameof(ListStorageSpace));

            var response = new CameraStation.ListStorageSpaceResponse();
            var drives = storageService.GetStorages<Drive>();
            IList<CameraStation.StorageSpace> storageSpaces = new List<CameraStation.StorageSpace>();

            foreach (var drive in drives)
            {
                // Drive information is looked up by the drive's root path.
                var csDriveInfo = logicalDriveInfoService.GetDriveInfo(drive.RootPath);
                var storageSpace = ToStorageSpace(drive, csDriveInfo);
                if (storageSpace != null)
                {
                    storageSpaces.Add(storageSpace);
                }
            }

            response.StorageSpaces = new CameraStation.StorageSpace[storageSpaces.Count];
            storageSpaces.CopyTo(response.StorageSpaces, 0);

            return response;
        }
        
        /// <summary>
        /// Checks and starts an export of a recording's time range into ExportPath. The method
        /// returns as soon as the export thread has started.
        /// </summary>
        public virtual void ExportRecording([NotNull] string RecordingToken, DateTime StartTime, DateTime StopTime,
            [NotNull] string ExportPath, string SuggestedFileName, string DigitalSignaturePassword)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaStorageEnabled, nameof(ExportRecording));

            // Both times are converted to UTC first; ToUniversalTime treats a value of unspecified
            // kind as local time.
            var startTime = StartTime.ToUniversalTime();
            var stopTime = StopTime.ToUniversalTime();

            var remote = GetCurrentSessionIdentityOrThrow();
            var remoteSession = GetCurrentSessionInfoOrThrow();
            userService.AssertIdentityHasPermission(AcsRole.AccessRecordedVideo, remote);

            // Path checks run in order: characters, a rooted path, then the optional file name.
            if (!VerifyValidPathCharacters(ExportPath))
            {
                throw CameraStationFaultException.InternalDeviceError("Export path contain invalid characters for file storage.");
            }
            if (!Path.IsPathRooted(ExportPath))
            {
                throw CameraStationFaultException.InternalDeviceError("Export path should contain a root directory.");
            }
            // A null SuggestedFileName is allowed and later replaced by a name built from the
            // camera name and the recording start.
            if (SuggestedFileName != null && !VerifyValidFilenameCharacters(SuggestedFileName))
            {
                throw CameraStationFaultException.InternalDeviceError("Filename contain invalid characters for file storage.");
            }

            try
            {
                // Creates the directory and a test file, so the path is known to be writable
                // before any thread starts.
                CheckDirectoryAccess(ExportPath);
            }
            catch (RecordingExportConfigurationException e)
            {
                throw CameraStationFaultException.InternalDeviceError(e.Message);
            }

            // A stop time that is open or in the future is set to now; for example,
            // DateTime.MaxValue becomes the current UTC time.
            if (stopTime.CompareTo(DateTime.MaxValue) == 0 || stopTime.CompareTo(DateTime.UtcNow) > 0)
            {
                stopTime = DateTime.UtcNow;
            }
            if (startTime > stopTime)
            {
                throw CameraStationFaultException.InternalDeviceError("Start time must be less than or equal to stop time.");
            }

            CameraVO camera;
            RecordingRecord recording;
            SequenceVO sequence;
            using (var session = database.Legacy.BeginReadSession())
            {
                recording = GetRecording(RecordingToken, session);
                // The requested window only needs to overlap the recording, not lie inside it.
                if (startTime > recording.StopTime || stopTime < recording.StartTime)
                {
                    throw CameraStationFaultException.InternalDeviceError(string.Format("The given times does not overlap the recording times: {0}-{1}", recording.StartTime, recording.StopTime));
                }
                camera = session.Read<CameraVO>(recording.CameraId, true);
                // Looks up the first overlapping sequence of the recording; without one the export
                // is refused.
                sequence = recordingRepository.TryGetFirstOverlappingSequence(recording.RecordingId, session);
            }

            if (sequence == null)
            {
                throw CameraStationFaultException.InternalDeviceError("There is no recording sequence matching the given recording token.");
            }

            var name = string.IsNullOrEmpty(camera.Name) ? camera.Id.ToString(CultureInfo.InvariantCulture) : camera.Name;
            AddUserTriggeredEntry(DetailedLogType.RecordingExport, LogCategoryType.Action, remoteSession, LogKey.Parameter43, startTime.ToString(CultureInfo.InvariantCulture), LogKey.Parameter44, stopTime.ToString(CultureInfo.InvariantCulture), LogKey.Parameter0, name);

            // The export runs on a background thread so the web call does not wait for it. The
            // thread opens its own read session.
            var newThread = new Thread(() => RecordingExportThread(recording, sequence, startTime, stopTime, ExportPath, SuggestedFileName, DigitalSignaturePassword));
            // The thread name combines the managed thread id and the recording id, so log lines
            // can be matched to one export.
            newThread.Name = newThread.ManagedThreadId + "_RecordingExport_" + recording.RecordingId;
            newThread.IsBackground = true;
            try
            {
                newThread.Start();
            }
            catch (ThreadStateException e)
            {
                throw CameraStationFaultException.InternalDeviceError("Thread state exception " + e.Message);
            }
        }

        /// <summary>
        /// Adds a bookmark inside a transaction and commits after the audit entry is queued.
        /// </summary>
        public virtual void AddBookmark(CameraStation.Bookmark Bookmark)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaStorageEnabled, nameof(AddBookmark));

            var remote = GetCurrentSessionIdentityOrThrow();
            var remoteSession = GetCurrentSessionInfoOrThrow();
            using (var session = database.Legacy.BeginTransaction())
            {

                try
                {
                    // Here a missing role is reported as InternalDeviceError, not as
                    // UnauthorizedAccess.
                    userService.AssertIdentityHasPermission(AcsRole.AccessRecordedVideo, remote);
                }
                catch (UnauthorizedAccessException e)
                {
                    Log.Warn("UnauthorizedAccessException when trying to create bookmark.");
                    throw CameraStationFaultException.InternalDeviceError(e.Message);
                }
                
                try
                {
                    // Conversion checks the recording token format and the camera token. Any
                    // failure, including those faults, becomes InternalDeviceError.
                    BookmarkService.AddBookmark(session, ConvertToBookmarkVo(session, Bookmark));
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // Bookmark?.RecordingToken keeps the warning itself from failing when the
                    // bookmark is null.
                    Log.Warn("Failed to add bookmark. Recording token: " + Bookmark?.RecordingToken + ". Message: " + e.Message);
                    throw CameraStationFaultException.InternalDeviceError(e.Message);
                }

                AddUserTriggeredEntry(DetailedLogType.AddBookmark, LogCategoryType.Action, remoteSession, LogKey.Parameter32, Bookmark.Name);
                database.Legacy.Commit(session);
            }
        }

        /// <summary>
        /// Lists bookmarks, all of them with paging, or those matching SourceToken and
        /// RecordingToken filter entries.
        /// </summary>
        public virtual CameraStation.BookmarkList ListBookmarks(CameraStation.Filter Filter, int Skip, int Take)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaStorageEnabled, nameof(ListBookmarks));

            var csBookmarkList = new CameraStation.BookmarkList();

            using (var session = database.Legacy.BeginReadSession())
            {
                // All bookmarks are loaded and then filtered in memory by the API mode of their
                // camera.
                var databaseBookmarksList = session.Query<BookmarkVO>().ToList()
                                                                       .Where(bookmark => IsVapix(bookmark.CameraRef))
                                                                       .ToList();
                if (databaseBookmarksList.Count == 0)
                {
                    csBookmarkList.Total = 0;
                    return csBookmarkList;
                }

                IList<BookmarkVO> bookmarks;
                // Without a filter, the first three branches page with Skip and Take. For example,
                // with 10 bookmarks, Skip 2 and Take 3, the second branch returns the 3rd to 5th
                // bookmarks with Skipped 2.
                if (Filter == null || Filter.IncludeFunctions == null)
                {
                    if (Skip + Take >= databaseBookmarksList.Count)
                    {
                        bookmarks = databaseBookmarksList.Skip(Skip).Take(Take).ToList();
                        csBookmarkList.Skipped = Skip >= 0 ? Skip : 0;
                    }
                    else if (Take <= databaseBookmarksList.Count)
                    {
                        bookmarks = databaseBookmarksList.Skip(Skip).Take(Take).ToList();
                        csBookmarkList.Skipped = Skip >= 0 ? Skip : 0;
                    }
                    else if (Skip > databaseBookmarksList.Count)
                    {
                        bookmarks = databaseBookmarksList.Skip(Skip).ToList();
                        csBookmarkList.Skipped = Skip >= 0 ? Skip : 0;
                    }
                    else
                    {
                        bookmarks = databaseBookmarksList.ToList();
                        csBookmarkList.Skipped = 0;
                    }
                    // Total counts all VAPIX bookmarks, before paging.
                    csBookmarkList.Total = databaseBookmarksList.Count;
                }
                else
                {
                    // With a filter, the bookmarks come from GetBookmarksFromFilter ordered by
                    // descending id, and Total counts them before paging.
                    bookmarks = GetBookmarksFromFilter(session, Filter);
                    csBookmarkList.Total = bookmarks.Count;
                    if (Skip > 0)
                    {
                        for (var index = 0; index < Skip && bookmarks.Count > 0; index++)
                        {
                            bookmarks.RemoveAt(0);
                        }
                        // Skipped echoes a positive Skip even when fewer bookmarks existed.
                        csBookmarkList.Skipped = Skip;
                    }
                    else
                    {
                        csBookmarkList.Skipped = 0;
                    }

                    if (bookmarks.Count > Take)
                    {
                        for (var index = bookmarks.Count - 1; index >= Take; index--)
                        {
                            bookmarks.RemoveAt(index);
                        }
                    }
                }
                csBookmarkList.Taken = bookmarks.Count;
                try
                {
                    // Converting may look up overlapping recordings for bookmarks without a
                    // recording reference; any failure becomes InternalDeviceError.
                    csBookmarkList.Bookmark = bookmarks.Select(GetBookmark).ToArray();
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    throw CameraStationFaultException.InternalDeviceError(e.Message);
                }
            }
            return csBookmarkList;
        }

        /// <summary>
        /// Deletes each bookmark token within one transaction. A bad token fails the whole request
        /// before the commit. A failing delete is only logged, and the remaining tokens continue.
        /// </summary>
        public virtual CameraStation.DeleteBookmarkResponse DeleteBookmark(
            CameraStation.DeleteBookmarkRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationMediaStorageEnabled, nameof(DeleteBookmark));

            var remote = GetCurrentSessionIdentityOrThrow();
            var remoteSession = GetCurrentSessionInfoOrThrow();
            using (var session = database.Legacy.BeginTransaction())
            {
                try
                {
                    userService.AssertIdentityHasPermission(AcsRole.AccessRecordedVideo, remote);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw CameraStationFaultException.InternalDeviceError(e.Message);
                }

                foreach (var bookmarkToken in request.Bookmarks)
                {
                    var bookmarkVo = GetBookmarkVo(session, bookmarkToken);
                    try
                    {
                        BookmarkService.DeleteBookmark(session, bookmarkVo);
                        AddUserTriggeredEntry(DetailedLogType.DeleteBookmark, LogCategoryType.Action,
                            remoteSession,
                            LogKey.Parameter32, bookmarkVo.Name);
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Debug("Could not delete bookmark with id {0}", bookmarkToken);
                    }
                }
                database.Legacy.Commit(session);
            }
            return new CameraStation.DeleteBookmarkResponse();
        }

        /// <summary>
        /// Parses and loads a bookmark. An empty, non-numeric or unknown token raises
        /// InvalidBookmarkToken.
        /// </summary>
        internal static BookmarkVO GetBookmarkVo([NotNull] ILegacyReadSession session, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw CameraStationFaultException.InvalidBookmarkToken("Token was null or empty.");
            }

            var bookmarkId = token.TryParseInt();
            if (bookmarkId == null)
            {
                throw CameraStationFaultException.InvalidBookmarkToken("Bookmark token format is wrong: " + token);
            }

            var bookmark = session.TryRead<BookmarkVO>(bookmarkId.Value);
            if (bookmark == null)
            {
                throw CameraStationFaultException.InvalidBookmarkToken("Not a valid bookmark id: " + bookmarkId);
            }

            return bookmark;
        }

        /// <summary>
        /// Rejects empty names, any character that is invalid in file names, and '?'.
        /// </summary>
        private static bool VerifyValidFilenameCharacters(string inputCharacterString)
        {
            if (string.IsNullOrEmpty(inputCharacterString))
            {
                return false;
            }

            var pos = inputCharacterString.IndexOfAny(Path.GetInvalidFileNameChars());
            if (pos != -1)
            {
                Log.Warn("Filename string contain invalid character: {0} at index {1}", inputCharacterString, pos);
                return false;
            }

            return inputCharacterString.IndexOfAny(new[] {'?'}) == -1;
        }

        /// <summary>
        /// Applies the same checks against invalid path characters, so separators and a drive colon
        /// pass while '?' is still rejected.
        /// </summary>
        private static bool VerifyValidPathCharacters(string inputCharacterString)
        {
            if (string.IsNullOrEmpty(inputCharacterString))
            {
                return false;
            }

            var pos = inputCharacterString.IndexOfAny(Path.GetInvalidPathChars());
            if (pos != -1)
            {
                Log.Warn("Path string contain invalid character: {0} at index {1}", inputCharacterString, pos);
                return false;
            }

            return inputCharacterString.IndexOfAny(new[] { '?' }) == -1;
        }

        /// <summary>
        /// Returns null when a drive's status is not Accessible or reading it throws IOException,
        /// and throws UnauthorizedAccess for an Inaccessible drive. Location is the recording
        /// directory, not the drive root.
        /// </summary>
        private static CameraStation.StorageSpace ToStorageSpace(Drive drive, LogicalDriveInfo driveInfo)
        {
            var space = new CameraStation.StorageSpace();
            try
            {
                var path = drive.RecordingDirectory;
                if (driveInfo.Status == DriveStatus.Inaccessible)
                {
                    Log.Warn("Not able to access disk {0}", driveInfo.RootPath);
                    throw CameraStationFaultException.UnauthorizedAccess(Txt.I($"Not able to access disk: {path}"));
                }
                if (!(driveInfo.Status == DriveStatus.Accessible))
                {
                    Log.Warn("Could not read disk capacity and free space for {0}", driveInfo.RootPath);
                    return null;
                }

                space.Total = (long)driveInfo.AccountSize;
                space.Free = (long)driveInfo.AccountSizeFree;
                space.Location = path;
            }
            catch (IOException e)
            {
                Log.Warn("Could not read disk capacity and free space: {0}", e);
                return null;
            }
            return space;
        }

        /// <summary>
        /// Runs on the export thread. It checks again that the camera exists and is licensed, then
        /// exports. Every non-fatal failure is only logged because no caller is waiting.
        /// </summary>
        private void RecordingExportThread(RecordingRecord recording, SequenceVO sequenceVO, DateTime startTime, DateTime stopTime, string exportPath, string suggestedFileName, string digitalSignaturePassword)
        {
            using (var session = database.Legacy.BeginReadSession())
            {
                try
                {
                    var cameraId = recording.CameraId;
                    // The camera may have been removed between the web call and the start of this
                    // thread, so its existence is checked again.
                    if (!cameraCoreService.CameraExist(cameraId, session))
                    {
                        Log.Warn($"Camera does not exist: {cameraId}");
                        return;
                    }
                    if (!IsCameraLicensed(cameraId))
                    {
                        Log.Warn($"Camera is not licensed: {cameraId}");
                        return;
                    }
                    Export(recording, sequenceVO, startTime, stopTime, exportPath, suggestedFileName,
                        digitalSignaturePassword, session);
                }
                catch (IOException e)
                {
                    Log.Warn("Cannot create export recordings directory. " + e.Message);
                }
                catch (UnauthorizedAccessException e)
                {
                    Log.Warn("No authorization to create export directory. " + e.Message);
                }
                catch (MediaException e)
                {
                    Log.Warn("ASF conversion failed." + e.Message);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Could not export recording. {e}");
                }
            }
        }

        private bool IsCameraLicensed(CameraId cameraId)
        {
            var isLicensed = cameraLicenseService.IsCameraLicensed(cameraId);
            if (!isLicensed)
            {
                Log.Warn($"Export stopped because {cameraId} is not licensed");
            }
            return isLicensed;
        }

        /// <summary>
        /// Exports as ASF, signed when a password is given, then writes a playlist of the produced
        /// files, named by the suggested name or a default.
        /// </summary>
        private void Export(RecordingRecord recording, SequenceVO sequenceVO,
            DateTime startTime, DateTime stopTime, string exportPath, string suggestedFileName,
            string digitalSignaturePassword, ILegacyReadSession session)
        {
            try
            {
                Log.Debug($"Starting export of files between {startTime} and {stopTime}");
                var digitalSignatureAttributes = digitalSignaturePassword == null
                    ? null
                    : new AsfDigitalSignatureAttributes(digitalSignaturePassword);
                IReadOnlyList<string> fileNames;
                if (!RecordingExportService.TryExportRecordings(MediaContainerFormat.Asf, new[] { recording }, sequenceVO,
                    new TimeInterval(startTime, stopTime), exportPath, digitalSignatureAttributes,
                    null,
                    session, out fileNames))
                {
                    // A false result becomes MediaException, which RecordingExportThread logs.
                    throw new MediaException("Export failed.");
                }

                // No playlist is written when the export produced no files.
                if (fileNames.Any())
                {
                    RecordingExportService.CreatePlaylist(exportPath, fileNames,
                        suggestedFileName ?? GetSuggestedFileName(recording, session));
                }
            }
            catch (IOException e)
            {
                // IO and access errors are wrapped in MediaException, so the thread logs them
                // under its ASF conversion message.
                throw new MediaException("Export failed.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new MediaException("Export failed.", e);
            }
            finally
            {
                Log.Debug("Finished exporting files");
            }
        }

        /// <summary>
        /// The default name is the camera name, an underscore and the recording start in the
        /// sortable "s" pattern, yyyy-MM-ddTHH:mm:ss.
        /// </summary>
        private string GetSuggestedFileName(RecordingRecord recording,
            ILegacyReadSession session)
        {
            return
                $"{cameraCoreService.GetCamera(recording.CameraId, session).Name}_{recording.StartTime.ToString("s", CultureInfo.InvariantCulture)}";
        }

        /// <summary>
        /// Creates the directory, then proves write access by creating and deleting an AccessTest
        /// file. Failures become RecordingExportConfigurationException with error type Path or
        /// AccessRights.
        /// </summary>
        private void CheckDirectoryAccess(string exportDirectoryPath)
        {
            try
            {
                Log.Info("Checking directory access");
                FileSystemService.CreateDirectory(exportDirectoryPath);

                var baseFilePath = Path.Combine(exportDirectoryPath, "AccessTest");
                //try to write file to disk
                //if succeeded then we have access to path, ok
                CleanUpAccessTestFile(baseFilePath);
                // CreateNew fails on an existing file, so the cleanup runs first. The stream is
                // disposed at once because only creating it matters.
                using (FileSystemService.CreateFileStream(baseFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1024)){}
                CleanUpAccessTestFile(baseFilePath);
            }
            catch (IOException ex)
            {
                const string ioExceptionMessage = "Could not create directory on server. The specified path is invalid or inaccessible.";
                Log.Warn(ioExceptionMessage, ex);
                throw new RecordingExportConfigurationException(ioExceptionMessage, ex)
                {
                    ErrorType = RecordingExportErrorType.Path
                };
            }
            catch (UnauthorizedAccessException ex)
            {
                const string unauthorizedAccessExceptionMessage = "Could not create directory on server. The server does not have permission to write to the specified path.";
                Log.Warn(unauthorizedAccessExceptionMessage, ex);
                throw new RecordingExportConfigurationException(unauthorizedAccessExceptionMessage, ex)
                {
                    ErrorType = RecordingExportErrorType.AccessRights
                };
            }
        }

        private void CleanUpAccessTestFile(string filePath)
        {
            if (FileSystemService.FileExists(filePath))
            {
                FileSystemService.DeleteFile(filePath);
            }
        }

        /// <summary>
        /// Builds a bookmark from tokens. The recording token is only parsed, while the source
        /// token must name an existing camera.
        /// </summary>
        private static BookmarkVO ConvertToBookmarkVo(ILegacyReadSession session, CameraStation.Bookmark bookmark)
        {
            var recordingId = GetRecordingId(bookmark.RecordingToken);
            return new BookmarkVO
            {
                Name = bookmark.Name,
                Description = bookmark.Description,
                Time = bookmark.Time,
                ObsoleteRecordingRef = (int) recordingId,
                CameraRef = GetCameraVO(session, bookmark.SourceToken).Id
            };
        }

        /// <summary>
        /// Bookmarks that store a recording reference use it. Otherwise the first recording
        /// overlapping the bookmark time on its camera is used, and First throws if there is none.
        /// </summary>
        private CameraStation.Bookmark GetBookmark(BookmarkVO bookmark)
        {
            var recordingId = bookmark.ObsoleteRecordingRef ??
                              (int) recordingRepository.GetOverlappingRecordings(
                                  bookmark.CameraRef.HasValue ? (CameraId) bookmark.CameraRef.Value : null,
                                  new TimeInterval(bookmark.Time, bookmark.Time)).First().RecordingId;

            var csBookmark = new CameraStation.Bookmark
            {
                BookmarkToken = bookmark.Id.ToString(CultureInfo.InvariantCulture),
                Name = bookmark.Name,
                Description = bookmark.Description,
                Time = bookmark.Time,
                SourceToken = bookmark.CameraRef?.ToString(CultureInfo.InvariantCulture),
                RecordingToken = recordingId.ToString(CultureInfo.InvariantCulture)
            };
            return csBookmark;
        }

        /// <summary>
        /// Collects the matches of all filter entries, removes duplicates through Union's default
        /// equality, and orders by id, newest first.
        /// </summary>
        private IList<BookmarkVO> GetBookmarksFromFilter(ILegacyReadSession session, CameraStation.Filter filter)
        {
            IList<BookmarkVO> bookmarks = new List<BookmarkVO>();
            foreach (var function in filter.IncludeFunctions)
            {
                switch (function.Operand)
                {
                    case CameraStation.FilterOperand.RecordingToken:
                        bookmarks =
                            bookmarks.Union(GetBookmarksWithRecording(session, function.Value)).ToList();
                        break;
                    case CameraStation.FilterOperand.SourceToken:
                        bookmarks =
                            bookmarks.Union(GetBookmarksWithCamera(session, function.Value)).ToList();
                        break;
                    default:
                        throw CameraStationFaultException.InvalidFilterOperand("The filter contain other than SourceToken or RecordingToken type.");
                }
            }
            return bookmarks.OrderByDescending(bookmark => bookmark.Id).ToList();
        }

        /// <summary>
        /// Parses a recording token to its id; a non-numeric token raises InvalidRecordingToken.
        /// </summary>
        private static RecordingId GetRecordingId(string recordingToken)
        {
            var recordingId = recordingToken.TryParseInt();
            if (recordingId == null)
            {
                throw CameraStationFaultException.InvalidRecordingToken("Recording token format is wrong:" + recordingToken);
            }
            return (RecordingId) recordingId.Value;
        }
    }
}
