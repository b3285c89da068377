using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// This class holds data for a map image.
    /// </summary>
    public class MapImageDO : DbDo, ICloneable
    {
        /// <summary>
        /// Registered Dependency Property for FileName property.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(MapImageDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="MapImageDO"/> class.
        /// </summary>
        public MapImageDO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapImageDO"/> class.
        /// </summary>
        /// <param name="id">Id of the data object.</param>
        /// <param name="version">Version of the data object.</param>
        /// <param name="serverId">Server identity where the data object is stored.</param>
        public MapImageDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Gets or sets the FileName value.
        /// </summary>
        public string FileName
        {
            get => (string)GetValue(FileNameProperty);

            set => SetValue(FileNameProperty, value);
        }

        /// <summary>
        /// Gets or sets the checksum for the image stored in the file indicated by <see cref="FileName"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "An array is what we need, in this case it is always a 16 byte MD-5 hash.")]
        public byte[] Checksum
        {
            get;
            set;
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public object Clone()
        {
            // The copy takes this instance's Id, Version and ServerId, so the clone refers to the
            // same stored object. UpdateObject then copies the file name and checksum.
            MapImageDO mapImage = new(Id, Version, ServerId);

            mapImage.UpdateObject(this);
            return mapImage;
        }

        /// <summary>
        /// Refresh this instance with data from the object in the parameter.
        /// </summary>
        /// <param name="mapImage">Object to copy properties from.</param>
        public void UpdateObject(MapImageDO mapImage)
        {
            // A null source leaves this instance unchanged.
            if (mapImage is null)
            {
                return;
            }

            // The file name is always copied, even when it is null.
            FileName = mapImage.FileName;
            // A source without a checksum leaves this instance's Checksum as it is. The file name
            // above is still taken.
            if (mapImage.Checksum is null)
            {
                return;
            }

            // The bytes are copied into a new array. Changing the checksum of one object then does
            // not alter the other.
            Checksum = (byte[])mapImage.Checksum.Clone();
        }
    }
}
