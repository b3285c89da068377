namespace Client.Common.UI.Controls.CustomToolTip.Private
{
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Snapshots;

    /// <summary>
    /// The tooltip of a camera: its name, its server's name and status, and its poster frame (the
    /// one given, else the cached one, else fetched when the tooltip opens).
    /// </summary>
    public class CameraToolTipViewModel : ViewModelBase, ICameraToolTipViewModel
    {
        private readonly IPosterFrameService posterFrameService;

        public CameraToolTipViewModel(CameraModel camera,
                                      IPosterFrameService posterFrameService,
                                      IServerStatusService serverStatusService,
                                      IServerInformationService serverInformationService,
                                      ICacheService cacheService,
                                      PosterFrame posterFrame = null)
        {
            this.posterFrameService = posterFrameService;
            Camera = camera;
            ServerName = serverInformationService.TryGetServerInformation(camera.ServerId)?.Name;
            ServerStatus = serverStatusService.TryGetServerStatus(camera.ServerId, out var status) ? status : null;
            PosterFrame = posterFrame ?? posterFrameService.GetCachedPosterFrame(camera);
        }

        public CameraModel Camera { get; }

        public string Name => Camera.Name;

        public string ServerName { get; }

        public ServerStatus ServerStatus { get; }

        public PosterFrame PosterFrame
        {
            get => Get<PosterFrame>();
            private set => Set(value);
        }

        public BitmapSource Image => PosterFrame?.GetImage(new System.Windows.Size(1, 1));

        public override void OnLoaded()
        {
            base.OnLoaded();
            if (PosterFrame == null)
            {
                LoadPosterFrameAsync();
            }
        }

        private async void LoadPosterFrameAsync()
        {
            PosterFrame = await posterFrameService.GetPosterFrameAsync(Camera).ConfigureAwait(true);
            OnPropertyChanged(nameof(Image));
        }
    }
}
