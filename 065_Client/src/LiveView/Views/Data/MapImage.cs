namespace Client.LiveView.Views.Data
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;

    /// <summary>
    /// Data object that holds information about a map image.
    /// </summary>
    public class MapImage : DatabaseModel, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapImage"/> class.
        /// </summary>
        public MapImage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapImage"/> class.
        /// </summary>
        /// <param name="id"> The provided id. </param>
        /// <param name="version"> Version number. </param>
        /// <param name="serverId"> The current server id. </param>
        public MapImage(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <summary>Gets or sets the file name that contains the image.</summary>
        /// <value> The file name. </value>
        public string FileName
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>Gets or sets the checksum of the file.</summary>
        /// <value>The checksum.</value>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "An array is what we need, in this case it is always a 16 byte MD-5 hash.")]
        public byte[] Checksum { get; set; }

        /// <summary>
        /// Creates a new <see cref="MapImage"/> that is a copy of the current instance.
        /// </summary>
        /// <returns> A copy of the current instance. </returns>
        public object Clone()
        {
            // Id, Version and ServerId go through the constructor because UpdateObject copies only
            // FileName and Checksum.
            var clone = new MapImage(Id, Version, ServerId);
            clone.UpdateObject(this);
            return clone;
        }

        /// <summary>
        /// Copies the supplied <see cref="MapImage"/> information into this object.
        /// </summary>
        /// <param name="mapImage">
        /// <see cref="MapImage"/> to update values from.
        /// </param>
        public void UpdateObject(MapImage mapImage)
        {
            // A null source leaves this object unchanged instead of throwing.
            if (mapImage == null)
            {
                return;
            }

            FileName = mapImage.FileName;
            // A null Checksum on the source keeps this object's current Checksum instead of
            // clearing it.
            if (mapImage.Checksum != null)
            {
                // The array is copied so that changing the clone's bytes does not affect the
                // source.
                Checksum = (byte[])mapImage.Checksum.Clone();
            }
        }
    }
}
