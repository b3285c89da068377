/*
 * Holds a map image's file name, stored through Get/Set, and a checksum byte array. Clone gives
 * the copy its own checksum array, or null when the source has none.
 */
using Telvonex.UI.Mvvm;

namespace Client.Views.Data
{
    public class MapImage : Notifier, ICloneable
    {
        public string FileName { get => Get<string>(); set => Set(value); }

        public byte[] Checksum { get; set; }

        public object Clone()
        {
            var retval = new MapImage
            {
                FileName = FileName
            };
            if (Checksum != null)
                retval.Checksum = (byte[])Checksum.Clone();
            return retval;
        }

    }
}
