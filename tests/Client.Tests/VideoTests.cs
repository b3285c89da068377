using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using System.Xml.Linq;
using Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private;
using Client.Common.MediaStreaming;
using Client.Common.MediaStreaming.Private;
using Client.Common.Settings;
using Client.Common.Settings.Private;
using Client.Views.Settings;
using Client.Views.Cameras.Modules.Live.Private;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using WindowsClientApi.Video.Ptz;
using Telvonex.ClientCommunication.Servers;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Client video: the live view layout settings loaded (upgraded from old files) and saved, and the stream
    /// addresses (live view, export) the client asks the server's media streaming for, and the model version rule of
    /// an imported site plan, and the autofocus button of a tab's camera view.
    /// </summary>
    public class VideoTests : IDisposable
    {
        private static readonly ServerId Server = new ServerId(new Guid("11111111-2222-3333-4444-555555555555"));

        private readonly string filePath = Path.Combine(Path.GetTempPath(), "VideoTests-" + Guid.NewGuid().ToString("N"), "User.xml");

        public VideoTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(filePath), true);
        }

        [Fact]
        public void Load_Version0File_UpgradesLayoutAndWritesItBack()
        {
            File.WriteAllText(filePath,
                "<Settings><LiveViewVolume><Item><Key>3</Key><Value>0.5</Value></Item></LiveViewVolume>" +
                "<LiveViewIsMuted><Item><Key>3</Key><Value>true</Value></Item></LiveViewIsMuted></Settings>");
            var settings = new LiveViewUserSettings();

            CreateSettingsService(settings).Load();

            Assert.Equal(0.5, settings.Volume[3]);
            Assert.True(settings.IsMuted[3]);
            var saved = XElement.Load(filePath).Element("LiveView");
            Assert.Equal("2", (string)saved.Attribute("Version"));
            var reloaded = new LiveViewUserSettings();
            reloaded.Load(saved);
            Assert.Equal(0.5, reloaded.Volume[3]);
        }

        [Fact]
        public void Load_FillModeNoneOfVersion1_BecomesUniform_AndCurrentVersionIsNotUpgradedAgain()
        {
            File.WriteAllText(filePath, "<Settings><LiveView Version=\"1\"><FillMode>None</FillMode></LiveView></Settings>");
            var settings = new LiveViewUserSettings();
            CreateSettingsService(settings).Load();
            Assert.Equal(FillMode.Uniform, settings.FillMode);

            // A version 2 file keeps None: the steps below the stored version don't run.
            File.WriteAllText(filePath, "<Settings><LiveView Version=\"2\"><FillMode>None</FillMode></LiveView></Settings>");
            var current = new LiveViewUserSettings();
            CreateSettingsService(current).Load();
            Assert.Equal(FillMode.None, current.FillMode);
        }

        [Fact]
        public void TabStartsEventTypeFilter_LeavesTheDefaultStartsRecordingSettingsLoadable()
        {
            // 022's two starts keep one "Recording" element: the default start's recordings workspace, then the tab
            // start's timeline filter hiding an event type (a name that is no FilterType), then the default start again.
            var recording = new Client.Recording.Settings.RecordingUserSettings();
            var service = CreateSettingsService(new Client.Views.Tab.Playback.Settings.AcsRecordingUserSettings(), recording);
            service.Load();
            recording.MaxPlaybackVideoStreams = 9;
            service.Save();
            var tab = new Client.Views.Tab.Playback.Settings.AcsRecordingUserSettings();
            service = CreateSettingsService(tab, new Client.Recording.Settings.RecordingUserSettings());
            service.Load();
            tab.TimelineFilter.Add("DoorForcedOpen");
            service.Save();

            var reloaded = new Client.Recording.Settings.RecordingUserSettings();
            CreateSettingsService(new Client.Views.Tab.Playback.Settings.AcsRecordingUserSettings(), reloaded).Load();

            Assert.Equal(9, reloaded.MaxPlaybackVideoStreams);
        }

        [Fact]
        public void GetExportPlaybackUri_CarriesTheServersParameters()
        {
            var service = new MediaStreamUriService(ConnectionService(connected: true));
            var request = new PlaybackRequest(Server, 7, "rec 1",
                new DateTime(2026, 1, 2, 3, 4, 5, 6, DateTimeKind.Utc), new DateTime(2026, 1, 2, 3, 5, 0, DateTimeKind.Utc),
                true, true, new MediaServerSessionRecord("s1", null), false, false);

            var uri = service.GetExportPlaybackUri(request);

            Assert.Equal("http", uri.Scheme);
            Assert.Equal("127.0.0.1", uri.Host);
            Assert.Equal(8787, uri.Port);
            Assert.Equal(
                "?mode=playback&session=s1&camera=7&recordingId=rec+1&start=2026-01-02-030405-0060000Z&end=2026-01-02-030500-0000000Z" +
                "&audio=0&prerolling=1&overlays=0&metadata=1",
                uri.Query);
        }

        [Fact]
        public async Task MediaStreaming_ExportReadsThePlaybackBody_AndAudioIsPostedAsItIsWritten()
        {
            var listenerSocket = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listenerSocket.Start();
            var port = ((System.Net.IPEndPoint)listenerSocket.LocalEndpoint).Port;
            listenerSocket.Stop();
            using (var listener = new System.Net.HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                var server = Task.Run(async () =>
                {
                    var download = await listener.GetContextAsync();
                    var frames = System.Text.Encoding.ASCII.GetBytes("frames of rec 1");
                    download.Response.OutputStream.Write(frames, 0, frames.Length);
                    download.Response.Close();
                    var upload = await listener.GetContextAsync();
                    var audio = new StreamReader(upload.Request.InputStream).ReadToEnd();
                    return new[] { download.Request.HttpMethod, download.Request.QueryString["mode"], upload.Request.HttpMethod, upload.Request.QueryString["mode"], audio };
                });
                var connections = ConnectionService(connected: true, port: port);
                var uris = new MediaStreamUriService(connections);
                var streaming = new MediaStreamingService(connections);
                var session = new MediaServerSessionRecord("s1", null);
                var request = new PlaybackRequest(Server, 7, "1", DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow, false, false, session, false, false);

                var read = new List<byte>();
                var channel = await streaming.GetReadChannelAsync(Server, uris.GetExportPlaybackUri(request), System.Threading.CancellationToken.None);
                var reader = new Telvonex.MediaStreaming.DataStreaming.DataChannelReader((Telvonex.MediaStreaming.DataStreaming.IExtendedDataChannel)channel);
                for (var bytes = reader.Read(); bytes != null; bytes = reader.Read())
                    read.AddRange(bytes);
                channel.Dispose();
                using (var upload = await streaming.GetWriteChannelAsync(Server, uris.GetHttpAudioTransmitUri(Server, new WindowsClientApi.Common.IdDto((Guid)Server, 3), session), System.Threading.CancellationToken.None))
                {
                    await upload.WriteAsync(System.Text.Encoding.ASCII.GetBytes("pcm1"), System.Threading.CancellationToken.None);
                    await upload.WriteAsync(System.Text.Encoding.ASCII.GetBytes("pcm2"), System.Threading.CancellationToken.None);
                }

                Assert.Equal("frames of rec 1", System.Text.Encoding.ASCII.GetString(read.ToArray()));
                Assert.Equal(new[] { "GET", "playback", "POST", "audiotransmit", "pcm1pcm2" }, await server);
            }
        }

        [Fact]
        public void LiveViewUri_QualityTextsAreTheServersValues()
        {
            var service = new MediaStreamUriService(ConnectionService(connected: true));
            var session = new MediaServerSessionRecord("s1", null);

            Assert.Equal("tcp", service.GetSourceFilterLiveViewUri(Server, 2, RequestedQualityLevel.High, true, false, session).Scheme);
            Assert.Contains("quality=high&", service.GetSourceFilterLiveViewUri(Server, 2, RequestedQualityLevel.High, true, false, session).Query);
            Assert.Contains("quality=medium&", service.GetSourceFilterLiveViewUri(Server, 2, RequestedQualityLevel.Medium, true, false, session).Query);
            Assert.Contains("quality=low&", service.GetSourceFilterLiveViewUri(Server, 2, RequestedQualityLevel.Low, true, false, session).Query);
            Assert.Contains("quality=highestavailable&", service.GetSourceFilterLiveViewUri(Server, 2, RequestedQualityLevel.HighestAvailable, true, false, session).Query);
            Assert.Contains("quality=external&", service.GetSourceFilterLiveViewUri(Server, 2, RequestedQualityLevel.External, true, false, session).Query);
        }

        [Fact]
        public void StreamUri_ServerWithoutConnection_Throws()
        {
            var service = new MediaStreamUriService(ConnectionService(connected: false));
            var request = new PlaybackRequest(Server, 7, "rec", false, false, false, new MediaServerSessionRecord("s1", null));

            Assert.Throws<InvalidOperationException>(() => service.GetSourceFilterPlaybackUri(request));
        }

        [Fact]
        public async Task ParseResponse_ModelVersion_MajorOneIsImported_UnreadableVersionIsUnknown()
        {
            const string Json = "{{\"data\":{{\"projectName\":\"Site\",\"modelVersion\":\"{0}\",\"defaultUseAudio\":\"true\"," +
                "\"devices\":[{{\"name\":\"Gate\",\"piaType\":\"camera\"}},{{\"name\":\"Door\",\"piaType\":\"speaker\"}}]}}}}";

            var project = await SiteDesignerProjectParser.ParseResponseAsync(string.Format(Json, "1.7"));
            var camera = Assert.Single(project.SiteDesignerCameras);
            Assert.Equal("Gate", camera.Name);
            Assert.True(camera.UseAudio);

            // Older/newer majors log a text of the client's resources, which the sources don't hold (no .resx).
            Assert.Null((await Assert.ThrowsAsync<VersionException>(() => SiteDesignerProjectParser.ParseResponseAsync(string.Format(Json, "x.1")))).IsSiteDesignerVersionOld);
        }

        [Fact]
        public void AutofocusCommand_OfTheTabCameraView_TurnsAutofocusOn()
        {
            var sent = new List<OnOff>();
            var ptz = Fake<IPtzService>.Create((name, args) =>
            {
                sent.Add((OnOff)args[1]);
                return Task.FromResult(true);
            });

            new FocusControlViewModel(ptz).SetAutofocusCommand.Execute(null);

            Assert.Equal(OnOff.On, Assert.Single(sent));
        }

        private SettingsService CreateSettingsService(params ISettings[] settings)
        {
            var files = new FileProvider(filePath);
            var upgrader = new SettingsUpgrader(new ISettingUpgrade[]
            {
                new Client.Views.Settings.Private.LiveView.Version0To1(),
                new Client.Views.Settings.Private.LiveView.Version1To2(),
            });
            return new SettingsService(settings, files, files, upgrader, new ThrowingErrorHandler());
        }

        private static IRemoteServerConnectionService ConnectionService(bool connected, int port = 8787)
        {
            var connection = Fake<IRemoteServerConnection>.Create((name, args) =>
                name == "get_Address" ? "127.0.0.1" : name == "get_ServerStreamingPort" ? (object)port : null);
            return Fake<IRemoteServerConnectionService>.Create((name, args) =>
                name == "TryGetRemoteServerConnection" && connected && (ServerId)args[0] == Server ? connection : null);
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

        private sealed class ThrowingErrorHandler : ISettingsErrorHandler
        {
            public bool Handle(Exception e, out bool retry)
            {
                retry = false;
                return false;
            }
        }

        private sealed class Fake<T> : RealProxy
        {
            private readonly Func<string, object[], object> answer;

            private Fake(Func<string, object[], object> answer) : base(typeof(T))
            {
                this.answer = answer;
            }

            public static T Create(Func<string, object[], object> answer) => (T)new Fake<T>(answer).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
