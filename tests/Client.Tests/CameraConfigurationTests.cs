using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ImageConfiguration.Process;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.MediaProfiles.Private;
using Client.Configuration.Cameras.PtzSettings;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.UI.Storage;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Video.ImageConfiguration;
using WindowsClientApi.VideoSourceHandling.Onvif;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Camera configuration: image settings read for a camera lacking some capabilities, the absolute PTZ move of a
    /// zoom-only camera, the order of media profiles and the credentials of the recording disks. The client's
    /// Resources answer each key with its name while these run (see DeviceManagementCollection).
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class CameraConfigurationTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly Guid Server = new Guid("cccccccc-0000-0000-0000-000000000123");

        private readonly object previousResources;

        public CameraConfigurationTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
        }

        [Fact]
        public async Task ImageConfiguration_OfACameraWithoutWhiteBalanceOrRotation_IsReadWithThoseLeftUnselected()
        {
            var facade = Fake<IImageConfigurationFacade>.Create((name, args) => name == "GetImageConfigurationAsync"
                ? Task.FromResult(new ImageConfigurationDto
                {
                    Capabilities = new ImageCapabilitiesDto { Brightness = new IntegerCapabilityDto { MaxValue = 100 } },
                    Settings = new ImageSettingsDto { Brightness = 40, WhiteBalance = "auto", ImageRotation = "0" },
                })
                : null);

            var configuration = await new ImageConfigurationService(facade).GetImageConfigurationAsync(new ServerId(Server), 3, CancellationToken.None);

            Assert.NotNull(configuration);
            Assert.Equal(40, configuration.Settings.Brightness);
            Assert.Null(configuration.Settings.WhiteBalance);
            Assert.Null(configuration.Settings.ImageRotation);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AbsolutePtzMove_OfAZoomOnlyCamera_OpensWithZoomAlone(bool emptyPanTiltSpace)
        {
            var node = new NodeDto("zoom", emptyPanTiltSpace ? new Space2DDescriptionDto[0] : null, null, null, null,
                new[] { new Space1DDescriptionDto(new FloatRangeDto(0, 1), "zoom") }, null, null, null);

            var move = new AbsolutePtzMoveViewModel(null, node, new CameraModel(3, 1, new ServerId(Server)));

            Assert.False(move.HasPanTiltPosition);
            Assert.True(move.HasZoomPosition);
            Assert.Equal(new[] { "Generic" }, move.CoordinateSystems);
        }

        [Fact]
        public void MediaProfiles_WithAndWithoutAResolution_RankTheOneWithAResolutionHigherBothWays()
        {
            var withResolution = new MediaProfileViewModel { Resolution = new NumericImageResolution(1280, 720), FrameRate = 10 };
            var withoutResolution = new MediaProfileViewModel { FrameRate = 30 };

            Assert.Equal(1, withResolution.CompareTo(withoutResolution));
            Assert.Equal(-1, withoutResolution.CompareTo(withResolution));
        }

        [Fact]
        public void StorageManagement_ShowingCredentials_ShowsThePasswordOfTheDiskSelectedNext()
        {
            var storage = new StorageManagementViewModel(null, null, null, null, null, null, null, null, null, null, null);
            storage.SelectedDisk = NetworkDisk(1, "first-secret");
            storage.ShouldShowCredentials = true;

            storage.SelectedDisk = NetworkDisk(2, "second-secret");

            Assert.True(storage.ShouldShowCredentials);
            Assert.Equal("second-secret", storage.Password);
        }

        private static RecordingDiskModel NetworkDisk(int id, string password) =>
            new RecordingDiskModel(id, 1, new ServerId(Server)) { UserName = "recorder", Password = password };
    }
}
