using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Client.Management.Firmware.FirmwareFileParser;
using Client.Management.RestorePoint.Private;
using Client.Management.RestorePoint.RestoreWizard.Summary;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using Xunit;

namespace Client.Tests
{
    public class ManagementTests : IDisposable
    {
        private readonly List<string> images = new List<string>();

        public void Dispose()
        {
            images.ForEach(File.Delete);
        }

        // ---- restore points: created, listed, compared and restored through the facades ----

        [Fact]
        public async Task CreateRestorePoint_StartsOneGroupedJobForAllDevices_AndRejectsAnEmptyList()
        {
            var facade = new FakeRestorePointFacade();
            var service = new RestorePointService(facade);
            var devices = new List<IdDto> { new IdDto(Guid.NewGuid(), 1), new IdDto(Guid.NewGuid(), 2) };

            await service.CreateRestorePointAsync(devices, "before upgrade", CancellationToken.None);

            Assert.Equal(devices, facade.CreatedFor);
            Assert.Equal("before upgrade", facade.CreateRequest.Description);
            Assert.NotEqual(Guid.Empty, facade.CreateRequest.GroupId.Id);

            facade.CreatedFor = null;
            await Assert.ThrowsAsync<ArgumentException>(() => service.CreateRestorePointAsync(new List<IdDto>(), "x", CancellationToken.None));
            Assert.Null(facade.CreatedFor);
        }

        [Fact]
        public async Task ListAndDiff_PassTheDevicesAndTheRestorePointInTheFacadesOrder()
        {
            var device = new IdDto(Guid.NewGuid(), 7);
            var group = new RestorePointGroupDto(new RestorePointGroupIdDto(Guid.NewGuid()), "nightly", DateTime.UtcNow,
                default(RestorePointGroupTypeDto), new List<RestorePointDto>());
            var facade = new FakeRestorePointFacade { Groups = new[] { group } };
            var service = new RestorePointService(facade);
            var restorePoint = new RestorePointIdDto(Guid.NewGuid());

            var groups = await service.ListRestorePointGroupsAsync(new[] { device }, CancellationToken.None);
            await service.GetRestorePointDiffAsync(restorePoint, device, CancellationToken.None);

            Assert.Same(group, groups.Single());
            Assert.Equal(new[] { device }, facade.ListedFor);
            Assert.Equal(device, facade.DiffDevice);
            Assert.Equal(restorePoint, facade.DiffRestorePoint);
        }

        [Fact]
        public async Task ServerFailures_SurfaceAsRestorePointException()
        {
            // System.ServiceModel's CommunicationException, made by name (the test project has no System.ServiceModel reference)
            var communicationFailure = (Exception)Activator.CreateInstance(Type.GetType(
                "System.ServiceModel.CommunicationException, System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true), "down");
            var service = new RestorePointService(new FakeRestorePointFacade { Failure = communicationFailure });
            var device = new IdDto(Guid.NewGuid(), 1);

            var listed = await Assert.ThrowsAsync<RestorePointException>(() => service.ListRestorePointGroupsAsync(new[] { device }, CancellationToken.None));
            Assert.Same(communicationFailure, listed.InnerException);
            await Assert.ThrowsAsync<RestorePointException>(() => service.GetRestorePointDiffAsync(new RestorePointIdDto(Guid.NewGuid()), device, CancellationToken.None));

            var rejecting = new RestorePointService(new FakeRestorePointFacade { Failure = new InvalidOperationServerException("no restore point") });
            await Assert.ThrowsAsync<RestorePointException>(() => rejecting.GetLatestRestorePointAsync(device, CancellationToken.None));
        }

        [Fact]
        public async Task RestoreDevice_StartsTheRestoreJobWithTheChosenItems()
        {
            var facade = new FakeRestoreDevicesFacade();
            var device = new IdDto(Guid.NewGuid(), 3);
            var dto = new RestoreDeviceDto(device, Guid.NewGuid(), new List<RestorePointItemTypeDto>(), new List<RestorePointItemIdDto>());

            await new RestoreDeviceService(facade).RestoreDeviceAsync(new List<RestoreDeviceDto> { dto }, CancellationToken.None);

            Assert.Same(dto, facade.Started.Single());
        }

        [Fact]
        public void RestoreSummary_ShowsTheDifferencesWhereTheServersDiffAnswersOk()
        {
            // The summary page (which Mono can't load: it holds WPF types) shows a device's differences, and no
            // "no configuration" text, where this is true; the server answers Ok for a compared restore point.
            Assert.True(RestoreDiffResult.HasDifferences(RestorePointDiffResultCodeDto.Ok));
            Assert.False(RestoreDiffResult.HasDifferences(RestorePointDiffResultCodeDto.SuccessfulRestore));
            Assert.False(RestoreDiffResult.HasDifferences(RestorePointDiffResultCodeDto.Unreachable));
        }

        // ---- firmware file: model (hardware ids) and version read from the info header ----

        [Fact]
        public async Task FirmwareHeader13_GivesHardwareIdsAndRelease()
        {
            var path = WriteImage(Header(1, 3, Fixed("", 32), Padded("a1", 8), Padded("b2", 32), Padded("9.80.1", 32)), gzip: false);
            var jffsid = new FakeJffsid();

            var info = await new FirmwareFileInfoReader(jffsid).GetFirmwareFileInfoAsync(path, CancellationToken.None);

            Assert.Equal(new Version(1, 3), info.FirmwareHeaderVersion);
            Assert.Equal("9.80.1", info.FirmwareVersion);
            Assert.Equal(new[] { new HardwareId("A1"), new HardwareId("B2") }, info.HardwareIds);
            Assert.False(jffsid.Asked);
        }

        [Fact]
        public async Task FirmwareHeader22_InGzip_WithNoRelease_KeepsHeaderIdsAndTakesVersionFromMarkers()
        {
            var path = WriteImage(Header(2, 2, Fixed("", 24), Padded("7A5:7A6", 40), Padded("no release", 32)), gzip: true);
            var jffsid = new FakeJffsid { Version = "6.50.2" };

            var info = await new FirmwareFileInfoReader(jffsid).GetFirmwareFileInfoAsync(path, CancellationToken.None);

            Assert.Equal("6.50.2", info.FirmwareVersion);
            Assert.Equal(new[] { new HardwareId("7A5"), new HardwareId("7A6") }, info.HardwareIds);
        }

        [Fact]
        public async Task FirmwareReader_WithoutHeader_FallsBackToMarkers_AndMissingFileIsFirmwareException()
        {
            var path = WriteImage(new byte[64], gzip: false);
            var jffsid = new FakeJffsid { Version = "5.51", Ids = new List<HardwareId> { new HardwareId("181") } };
            var reader = new FirmwareFileInfoReader(jffsid);

            var info = await reader.GetFirmwareFileInfoAsync(path, CancellationToken.None);

            Assert.Null(info.FirmwareHeaderVersion);
            Assert.Equal("5.51", info.FirmwareVersion);
            Assert.Equal("181", info.HardwareIds.Single().ToString());
            await Assert.ThrowsAsync<FirmwareException>(() => reader.GetFirmwareFileInfoAsync(path + ".missing", CancellationToken.None));
        }

        private static byte[] Header(uint major, uint minor, params byte[][] fields)
        {
            var bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(0xA930EBF3u));
            bytes.AddRange(BitConverter.GetBytes(major));
            bytes.AddRange(BitConverter.GetBytes(minor));
            foreach (var field in fields)
                bytes.AddRange(field);
            return bytes.ToArray();
        }

        private static byte[] Fixed(string text, int length)
        {
            var bytes = new byte[length];
            Encoding.ASCII.GetBytes(text).CopyTo(bytes, 0);
            return bytes;
        }

        // header 1.x/2.x text fields are space-padded (the reader trims them)
        private static byte[] Padded(string text, int length)
        {
            return Encoding.ASCII.GetBytes(text.PadRight(length));
        }

        private string WriteImage(byte[] header, bool gzip)
        {
            var image = new byte[1024];
            header.CopyTo(image, 512);
            var path = Path.Combine(Path.GetTempPath(), "mgmt-fw-" + Guid.NewGuid().ToString("N") + ".bin");
            images.Add(path);
            using (var file = File.Create(path))
            {
                if (!gzip)
                {
                    file.Write(image, 0, image.Length);
                }
                else
                {
                    using (var zip = new GZipStream(file, CompressionMode.Compress))
                        zip.Write(image, 0, image.Length);
                }
            }
            return path;
        }

        private class FakeJffsid : IJffsidParserService
        {
            public string Version;
            public IList<HardwareId> Ids = new List<HardwareId>();
            public bool Asked;

            public Task<IList<HardwareId>> ExtractHardwareIdsAsync(Stream sourceStream) { Asked = true; return Task.FromResult(Ids); }

            public Task<string> ExtractVersionAsync(Stream sourceStream) { Asked = true; return Task.FromResult(Version); }
        }

        private class FakeRestorePointFacade : IRestorePointFacade
        {
            public Exception Failure;
            public IEnumerable<RestorePointGroupDto> Groups = new RestorePointGroupDto[0];
            public List<IdDto> CreatedFor;
            public CreateRestorePointsRequestDto CreateRequest;
            public List<IdDto> ListedFor;
            public IdDto DiffDevice;
            public RestorePointIdDto DiffRestorePoint;

            public Task StartCreateRestorePointsJobAsync(IEnumerable<IdDto> devices, CreateRestorePointsRequestDto request, CancellationToken ct)
            {
                CreatedFor = devices.ToList();
                CreateRequest = request;
                return Task.FromResult(0);
            }

            public Task<IEnumerable<RestorePointGroupDto>> ListRestorePointGroupsAsync(IEnumerable<IdDto> devices, CancellationToken ct)
            {
                if (Failure != null) throw Failure;
                ListedFor = devices.ToList();
                return Task.FromResult(Groups);
            }

            public Task<RestorePointMetaDataDto> GetLatestRestorePointMetaDataAsync(IdDto deviceId, CancellationToken ct)
            {
                if (Failure != null) throw Failure;
                return Task.FromResult<RestorePointMetaDataDto>(null);
            }

            public Task<IList<RestorePointDiffDto>> GetRestorePointsDiffAsync(IList<RestorePointIdDto> restorePoints, CancellationToken ct)
            {
                if (Failure != null) throw Failure;
                return Task.FromResult<IList<RestorePointDiffDto>>(new List<RestorePointDiffDto>());
            }

            public Task<RestorePointDiffDto> GetRestorePointDiffAsync(IdDto deviceToCompare, RestorePointIdDto restorePoint, CancellationToken ct)
            {
                if (Failure != null) throw Failure;
                DiffDevice = deviceToCompare;
                DiffRestorePoint = restorePoint;
                return Task.FromResult<RestorePointDiffDto>(null);
            }
        }

        private class FakeRestoreDevicesFacade : IRestoreDevicesFacade
        {
            public List<RestoreDeviceDto> Started;

            public Task StartRestoreDevicesJobAsync(IEnumerable<RestoreDeviceDto> restoreDeviceDtos, CancellationToken ct)
            {
                Started = restoreDeviceDtos.ToList();
                return Task.FromResult(0);
            }
        }
    }
}
