using Telvonex.Core.Contracts;

using WindowsClientApi.DeviceHandling.CollectData;

namespace Client.Management.CollectData.Private
{
    /// <summary>
    /// Class around a CollectDataPreset.
    /// </summary>
    public class CollectDataItem
    {
        /// <summary>
        /// Initializes a new instance of the CollectDataItem class.
        /// </summary>
        /// <param name="niceName">The readable name to show</param>
        /// <param name="collectPath">Which data to get.</param>
        /// <param name="fileEnding">What fileEnding this data should be saved as</param>
        /// <param name="collectDataMode"></param>
        /// <param name="supports"></param>
        /// <exception cref="TelvonexException{T}">Thrown if either of the parameters are <c>null</c>.</exception>
        public CollectDataItem(string niceName, string collectPath, string fileEnding, CollectDataMode collectDataMode, CollectDataSupport supports)
        {
            // A null name, path or ending fails here, so preset lists never hold null text. The
            // two enum arguments need no check.
            Parameter.RequiresNotNull(niceName);
            Parameter.RequiresNotNull(collectPath);
            Parameter.RequiresNotNull(fileEnding);

            NiceName = niceName;
            // A relative device request path, e.g. telvonex-cgi/systemlog.cgi, sent to the device
            // unchanged in CollectDataRequestDto.
            CollectPath = collectPath;
            // Includes the leading dot, e.g. .txt, because it is appended directly to the hardware
            // address to name each zip entry.
            FileEnding = fileEnding;
            CollectDataMode = collectDataMode;
            // May combine Vapix and VapixWop. The dialog filters on it against the flags built
            // from the selected devices.
            Supports = supports;
        }

        /// <summary>
        /// Gets the nice name for this collect data item
        /// </summary>
        public string NiceName { get; }

        /// <summary>
        /// Gets the path for this collect data item
        /// </summary>
        public string CollectPath { get; }

        /// <summary>
        /// Gets the file ending for this collect data item
        /// </summary>
        public string FileEnding { get; }

        /// <summary>
        /// Gets the CollectDataMode for this collect data item
        /// </summary>
        public CollectDataMode CollectDataMode { get; }

        /// <summary>
        /// Gets the CollectDataSupport for this collect data item
        /// </summary>
        public CollectDataSupport Supports { get; }
    }
}
