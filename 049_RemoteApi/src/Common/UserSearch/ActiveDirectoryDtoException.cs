/*
 * Serializable exception with the four standard constructors, each forwarding to System.Exception.
 * It adds no state of its own, so callers tell this failure apart by its type.
 */
#region Import Directives
using System;
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common.UserSearch
{
    [Serializable]
    public class ActiveDirectoryDtoException:Exception
    {

        public ActiveDirectoryDtoException()
        {
        }

        public ActiveDirectoryDtoException(string message)
            : base(message)
        {
        }

        public ActiveDirectoryDtoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ActiveDirectoryDtoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
