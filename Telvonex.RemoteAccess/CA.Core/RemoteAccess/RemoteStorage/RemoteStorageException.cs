using System;

namespace CA.Core.RemoteAccess.RemoteStorage
{
    /// <summary>
    /// The remote storage could not be read; the inner exception tells why (no contact, invalid credentials...).
    /// </summary>
    public class RemoteStorageException : Exception
    {
        public RemoteStorageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
