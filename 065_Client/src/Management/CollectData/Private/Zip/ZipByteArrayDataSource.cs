using System.IO;

using Telvonex.Core.Contracts;

using ICSharpCode.SharpZipLib.Zip;

namespace Client.Management.CollectData.Private.Zip
{
    /// <summary>
    /// Wrapper for IStaticDataSource using a byte array
    /// </summary>
    public class ZipByteArrayDataSource : IStaticDataSource
    {
        private readonly byte[] data;

        /// <summary>
        /// Initializes a new instance of <see cref="ZipByteArrayDataSource"/>
        /// </summary>
        /// <param name="data">Data for the zip file</param>
        public ZipByteArrayDataSource(byte[] data)
        {
            // A null array fails here rather than later, when the library reads the entry data.
            Parameter.RequiresNotNull(data);

            this.data = data;
        }

        /// <summary>
        /// Retrieve the zip file content as a Stream, required by ICSharpCode.SharpZipLib.Zip.IStaticDataSource
        /// </summary>
        public Stream GetSource()
        {
            // Each call returns a new stream over the same array; MemoryStream wraps the array
            // without copying it.
            return new MemoryStream(data);
        }
    }
}
