using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Configuration.Server.UserPermission;
using Client.Management.Common.Devices;
using Client.Recording.Bookmarks;
using Client.Recording.Bookmarks.Private;
using Client.Recording.StreamBuffer;
using Client.Recording.StreamBuffer.Private;
using Client.Recording.StreamBuffer.Private.DiskBuffering;
using Client.Views.Data;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.MediaStreaming;
using WindowsClientApi.Video.Bookmarks;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Recorded video and views: the playback stream writer, the disk buffer's file search, the bookmark list on a
    /// server switch and an aux device frame updated from the server. The frame asks the service locator for the
    /// device cache, so these share the collection that sets it.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class StreamBufferAndViewDataTests
    {
        private static readonly Guid FirstServer = new Guid("eeeeeeee-0000-0000-0000-000000000057");
        private static readonly Guid SecondServer = new Guid("eeeeeeee-0000-0000-0000-000000000058");

        [Fact]
        public void PlaybackStreamWriter_EventFrameWithALaterTimeBetweenVideoFrames_StillWritesTheNextVideoFrame()
        {
            var output = new MemoryStream();
            var byteFormat = Fake<IMediaFrameByteFormat>.Create((name, args) => new byte[] { 1 });
            // as ClientConnection writes a recording to the player: timestamps must not go back
            var writer = new MediaFrameNetworkWriter(new BinaryWriter(output), byteFormat, true);
            writer.Start();
            var start = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);

            writer.Write(new MediaFrame(MajorFormat.Video, true, false, start, new DataSpan(new byte[] { 0 })));
            writer.Write(new MediaFrame(MajorFormat.Event, false, false, start.AddSeconds(2), new DataSpan(new byte[] { 0 })));
            writer.Write(new MediaFrame(MajorFormat.Video, false, false, start.AddMilliseconds(40), new DataSpan(new byte[] { 0 })));

            Assert.Equal(3, output.Length);
        }

        [Fact]
        public void DiskBufferSearch_EmptyFileBeforeAFileWithFrames_MovesOnToThatFile()
        {
            var start = new DateTime(2024, 3, 1, 12, 0, 0);
            var empty = new BufferFile { StartTime = start, StopTime = start, IsEmpty = true, IsCompleted = true };
            var next = new BufferFile { StartTime = start.AddMinutes(1), StopTime = start.AddMinutes(2), IsCompleted = true };
            var manager = Fake<IBufferFileManager>.Create((name, args) => name == "GetNextFile" && args[0] == empty ? next : null);
            var completion = Fake<IBufferFileCompletion>.Create((name, args) => name == "IsFileCompleted" ? (object)((BufferFile)args[0]).IsCompleted : null);

            var found = new BufferFileSearcher(manager, completion).FindFileForNextFrame(empty, start, null);

            Assert.Same(next, found);
        }

        [Fact]
        public void DiskBufferFiles_PreviousFileOfAFileNotInTheDirectory_IsNone()
        {
            var start = new DateTime(2024, 3, 1, 12, 0, 0);
            var completion = Fake<IBufferFileCompletion>.Create();
            var directory = new BufferFileDirectory(Fake<IBufferFileRemover>.Create(), completion, Path.GetTempPath(), 4);
            var manager = new BufferFileManager(Fake<IServerConnectionReader>.Create(), directory, completion, Fake<IDiskSpaceMonitorService>.Create(),
                Fake<ITimeSegments>.Create(), Fake<IStatusFrameFilter>.Create(), 1, start, start.AddMinutes(4));
            // e.g. a file the directory has removed meanwhile
            var removed = new BufferFile { StartTime = start.AddMinutes(1), StopTime = start.AddMinutes(2), IsCompleted = true };

            Assert.Null(manager.GetPreviousFile(removed, null));
        }

        [Fact]
        public async Task Bookmarks_SwitchToAServerWithoutRecordedVideoAccess_NoLongerShowsTheOtherServersBookmarks()
        {
            var selected = new ServerId(FirstServer);
            var selection = Fake<IServerSelectionService>.Create((name, args) => name == "get_SelectedServerId" ? (object)selected : null);
            var permissions = Fake<IUserPermissionService>.Create((name, args) =>
                name == "CanAccessRecordedVideoAsync" ? Task.FromResult((ServerId)args[0] == new ServerId(FirstServer)) : null);
            var facade = Fake<IBookmarkFacade>.Create((name, args) =>
                name == "GetBookmarksAsync" ? Task.FromResult<IEnumerable<BookmarkDto>>(new[] { new BookmarkDto(FirstServer, 1, 1) }) : null);
            var service = new BookmarksService(facade, null, null, dto => Fake<IBookmarkViewModel>.Create(), selection,
                Fake<IServerInformationService>.Create(), Fake<IEventMessenger>.Create(), null, permissions, null);
            await service.RefreshBookmarksAsync();
            Assert.Single(service.Bookmarks);

            selected = new ServerId(SecondServer);
            await service.RefreshBookmarksAsync();

            Assert.Empty(service.Bookmarks);
        }

        [Fact]
        public void AuxDeviceFrame_UpdatedWithADeviceNotYetInTheDeviceCache_ShowsTheNewDevice()
        {
            var server = new ServerId(FirstServer);
            var frame = new AuxDeviceViewFrame(4, 1, server) { Device = new DeviceModel(10, 1, server) };
            var incoming = new AuxDeviceViewFrame(4, 2, server) { Device = new DeviceModel(11, 1, server) };
            ServiceLocator.SetLocator(Fake<IServiceLocator>.Create((name, args) => Fake<IDeviceCacheService>.Create()));
            try
            {
                frame.Update(incoming);
            }
            finally
            {
                ServiceLocator.SetLocator(null);
            }

            Assert.Equal(11, frame.Device.Id);
        }
    }
}
