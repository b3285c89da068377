/*
 * Keeps a local file for each map ID with that map's downloaded image, and reuses the file while
 * its MD5 hash matches the map image's checksum. CachedImagePathAsync looks in the static
 * dictionary first and checks any stored file with VerifyMapImage. Otherwise it downloads the
 * bytes through the view facade, writes them to a new temp file and records that path. When no
 * path can be produced, the caller gets a NoMapImageException.
 */
namespace Client.Views.Map
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;

    using Client.Common.FileTransferring;
    using Client.Views.Data;

    using CA.Core.FileSystem;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.Views;

    internal class ViewMapImageCache : IViewMapImageCache
    {
        /// <summary>
        /// Static, so all instances share the entries for the life of the process; an entry is
        /// replaced each time a fresh download succeeds.
        /// </summary>
        private static readonly IDictionary<int, string> FilePaths = new Dictionary<int, string>();

        private readonly IFileTransfer fileTransfer;
        private readonly IViewFacade viewFacade;

        public ViewMapImageCache(IFileTransfer fileTransfer, IViewFacade viewFacade)
        {
            this.fileTransfer = fileTransfer;
            this.viewFacade = viewFacade;
        }

        public async Task<string> CachedImagePathAsync(MapViewFrame map)
        {
            var mapId = map?.Id;
            if (!mapId.HasValue)
            {
                throw new NoMapImageException($"The {nameof(map)} image DO is either null or refers to a null database id.");
            }

            // Example: map 7 is stored at a file whose hash no longer matches the checksum, so the
            // image is downloaded again to a new temp path and entry 7 is overwritten.
            if (FilePaths.TryGetValue(mapId.Value, out string currentImageSourceUri))
            {
                var valid = VerifyMapImage(map?.MapImage, currentImageSourceUri);
                if (valid)
                {
                    return currentImageSourceUri;
                }
            }

            // Holds the saved file path, or null when inputs are missing, the server returns no
            // bytes, or the write fails.
            var imageHasChanged = await LoadMapImageFromServerAsync(map);
            if (string.IsNullOrEmpty(imageHasChanged))
            {
                throw new NoMapImageException("Could not load map image from server.");
            }

            FilePaths[mapId.Value] = imageHasChanged;
            return imageHasChanged;
        }

        private async Task<string> LoadMapImageFromServerAsync(MapViewFrame map)
        {
            var serverId = map?.ServerId;
            var mapId = map?.Id;
            var mapImage = map?.MapImage;
            // The two IDs build the request and MapImage supplies the file name that gives the
            // extension, so each of the three is required.
            if (!serverId.HasValue || !mapId.HasValue || mapImage is null)
            {
                return null;
            }

            var bytes = await viewFacade.GetMapImageAsync(new IdDto(serverId.Value, mapId.Value));
            if (bytes is not null)
            {
                // Different formats of image can be saved, meaning the path isn't fixed.
                string path = Path.GetTempFileName();
                string fileName = mapImage.FileName;
                // With no file name on the map image, the bytes are saved under the temp file
                // name alone.
                if (!string.IsNullOrEmpty(fileName))
                {
                    // GetExtension includes the dot. A temp name such as tmp1A2B.tmp with the file
                    // name site.png becomes tmp1A2B.tmp.png, and the empty file GetTempFileName
                    // created stays under the first name.
                    var suffix = Path.GetExtension(fileName);
                    if (!string.IsNullOrEmpty(suffix))
                    {
                        path += suffix;
                    }
                }
                var savedToFile = SaveByteArrayToFile(bytes, path);
                if (savedToFile)
                {
                    return path;
                }
            }

            return null;
        }

        private static bool VerifyMapImage(MapImage mapImage, string currentImageSourceUri)
        {
            // A missing checksum, path or file counts as invalid, which sends the caller to
            // download again.
            var mapImageChecksum = mapImage?.Checksum;
            if (mapImageChecksum is null || currentImageSourceUri is null || !File.Exists(currentImageSourceUri))
            {
                return false;
            }

            try
            {
                using FileStream fileStream = new FileStream(currentImageSourceUri, FileMode.Open, FileAccess.Read);
                using MD5 md5 = MD5.Create();
                byte[] tempChecksum = md5.ComputeHash(fileStream);

                // A stored checksum of a different length than the 16-byte MD5 hash counts as
                // invalid without a bytewise comparison.
                if (mapImageChecksum.Length != tempChecksum.Length)
                {
                    return false;
                }

                // True only when no position differs between the stored and the computed hash.
                return !mapImageChecksum.Where((t, i) => t != tempChecksum[i]).Any();
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error($"Not authorized to open file for reading. {e}");
            }
            catch (IOException e)
            {
                Log.Error($"IO error occured. {e}");
            }

            // Reached after a logged access or IO error, so the file counts as invalid.
            return false;
        }

        private static bool SaveByteArrayToFile(byte[] fileData, string newFilePath)
        {
            if (fileData == null)
            {
                Log.Error("File byte array is null.");
                return false;
            }

            if (!FileUtilities.IsValidFilePath(newFilePath))
            {
                Log.Error("Invalid file path: {0}", newFilePath);
                return false;
            }

            try
            {
                using FileStream stream = File.OpenWrite(newFilePath);
                stream.Write(fileData, 0, fileData.Length);

                return true;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error($"Not authorized to open file for writing. {e}");
            }
            catch (IOException e)
            {
                Log.Error($"IO error occured. {e}");
            }

            return false;
        }
    }
}
