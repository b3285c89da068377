using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.Core.Logging;
using Client.Configuration.Discovery.Private.AddDevices;
using WindowsClientApi.Video.LiveSnapshot;

namespace Client.Configuration.Discovery.Private
{
    /// <summary>
    /// Asks the device's server for a still image of a discovered camera; one request per device at a time.
    /// A failed or empty fetch leaves the snapshot null.
    /// </summary>
    internal class DiscoveryCameraSnapshotService : IDiscoveryCameraSnapshotService
    {
        private readonly ILog log = Log.Create("DeviceDiscovery");
        private readonly IDiscoveryCameraSnapshotFacade discoveryCameraSnapshotFacade;
        private readonly ConcurrentDictionary<DiscoveredDevice, CancellationTokenSource> requests = new ConcurrentDictionary<DiscoveredDevice, CancellationTokenSource>();

        public DiscoveryCameraSnapshotService(IDiscoveryCameraSnapshotFacade discoveryCameraSnapshotFacade)
        {
            this.discoveryCameraSnapshotFacade = discoveryCameraSnapshotFacade;
        }

        public async Task StartRetrievingSnapshotAsync(DiscoveredDevice device)
        {
            var cts = new CancellationTokenSource();
            requests.AddOrUpdate(device, cts, (d, previous) =>
            {
                previous.Cancel();
                return cts;
            });

            try
            {
                var image = await discoveryCameraSnapshotFacade.GetSnapshotAsync(device.ServerId, Converter.ToDiscoveredCameraDto(device), cts.Token);
                if (image != null && image.Length > 0 && !cts.IsCancellationRequested)
                {
                    device.Snapshot = ToBitmapImage(image);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                log.Warn("Snapshot of {0} failed: {1}", DiscoveryHelper.CreateDeviceLogText(device), e.Message);
            }
            finally
            {
                ((ICollection<KeyValuePair<DiscoveredDevice, CancellationTokenSource>>)requests)
                    .Remove(new KeyValuePair<DiscoveredDevice, CancellationTokenSource>(device, cts));
            }
        }

        public void CancelRequest(DiscoveredDevice device)
        {
            if (device != null && requests.TryRemove(device, out var cts))
            {
                cts.Cancel();
            }
        }

        private static BitmapImage ToBitmapImage(byte[] image)
        {
            using (var stream = new MemoryStream(image))
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
    }
}
