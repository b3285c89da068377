using System;
using System.IO;
using System.Linq;
using Client.Common.Settings;
using Client.Common.Settings.Private;
using Xunit;
using DefaultCameraSettings = Client.Discovery.Private.DefaultCameraConfigurationUserSettings;
using AcmDefaultCameraSettings = Client.Configuration.Discovery.Private.DefaultCameraConfigurationUserSettings;
using LiveViewRendering = Client.LiveView.Settings.RenderingClientSettings;
using ViewsRendering = Client.Views.Settings.RenderingClientSettings;

namespace Client.Settings.Tests
{
    /// <summary>
    /// Settings that two generations of the client keep under one element, saved and loaded by SettingsService as 022
    /// runs it: every class of the group loaded at each start and saved in Client.dll's type order (the container's
    /// order), errors handled by the program's SettingsErrorHandler.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        private readonly string filePath = Path.Combine(Path.GetTempPath(), "SettingsTests-" + Guid.NewGuid().ToString("N"), "Settings.xml");

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(filePath), true);
        }

        [Fact]
        public void AddDevicesDefaults_SurviveTheNextStart()
        {
            // both ACS starts' add-devices page (Discovery's QuickConfigurationViewModel); the ACM clients' class, which the
            // ACS client loads too and nothing there changes, keeps the same element
            Start<AcmDefaultCameraSettings, DefaultCameraSettings>((_, defaults) =>
            {
                defaults.RecordingType = WindowsClientApi.Video.CameraInstallation.RecordingType.Motion;
                defaults.KeepForDays = TimeSpan.FromDays(30);
                defaults.Storage = "D:\\";
            });

            Start<AcmDefaultCameraSettings, DefaultCameraSettings>((_, defaults) =>
            {
                Assert.Equal(WindowsClientApi.Video.CameraInstallation.RecordingType.Motion, defaults.RecordingType);
                Assert.Equal(TimeSpan.FromDays(30), (TimeSpan?)defaults.KeepForDays);
                Assert.Equal("D:\\", defaults.Storage);
            });
        }

        [Fact]
        public void StreamingPageChoices_SurviveTheNextStart_AndKeepTheDefaultStartsRendering()
        {
            // the default start's rendering, then the tab start's Streaming page (ClientStreamingViewModel)
            Start<LiveViewRendering, ViewsRendering>((liveView, _) => liveView.ShowVideoInDoorStationPopup = false);
            Start<LiveViewRendering, ViewsRendering>((_, streaming) =>
            {
                streaming.OptimizationPreference = Client.Views.Settings.OptimizationPreference.Bandwidth;
                streaming.DataSaveMode = Client.Views.Settings.DataSaveMode.Disabled;
            });

            Start<LiveViewRendering, ViewsRendering>((liveView, streaming) =>
            {
                Assert.Equal(Client.Views.Settings.OptimizationPreference.Bandwidth, streaming.OptimizationPreference);
                Assert.Equal(Client.Views.Settings.DataSaveMode.Disabled, streaming.DataSaveMode);
                Assert.False(liveView.ShowVideoInDoorStationPopup);
            });
        }

        /// <summary>
        /// One start: a fresh SettingsService loads new instances of both classes, the action runs, the start saves.
        /// </summary>
        private void Start<T1, T2>(Action<T1, T2> action)
            where T1 : ISettings, new()
            where T2 : ISettings, new()
        {
            var first = new T1();
            var second = new T2();
            var files = new FileProvider(filePath);
            var settings = new ISettings[] { first, second }.OrderBy(s => s.GetType().MetadataToken).ToArray();
            var service = new SettingsService(settings, files, files, new SettingsUpgrader(new ISettingUpgrade[0]), new SettingsErrorHandler());
            service.Load();
            action(first, second);
            service.Save();
        }

        private sealed class FileProvider : ISettingsLoaderProvider, ISettingsSaverProvider
        {
            private readonly string path;

            public FileProvider(string path)
            {
                this.path = path;
            }

            public ISettingsLoader Provide(SettingsKey key) => new SettingsLoader(path);

            ISettingsSaver ISettingsSaverProvider.Provide(SettingsKey key) => new SettingsSaver(path);
        }
    }
}
