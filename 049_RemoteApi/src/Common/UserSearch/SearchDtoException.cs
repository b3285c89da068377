/*
 * Serializable exception with the four usual constructors, which only forward to System.Exception.
 * The protected one rebuilds an instance from SerializationInfo when the exception is
 * deserialized.
 */
#region Import Directives
using System;
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common.UserSearch
{
    [Serializable]
    public class SearchDtoException : Exception
    {
        public SearchDtoException()
        {
        }

        public SearchDtoException(string message)
            : base(message)
        {
        }

        public SearchDtoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SearchDtoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
