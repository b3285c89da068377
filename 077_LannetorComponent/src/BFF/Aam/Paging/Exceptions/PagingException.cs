/*
 * Exception for paging failures, carrying an optional inner exception.
 */
using Lannetor.Component.BFF.Shared.Exceptions;

namespace Lannetor.Component.BFF.Aam.Paging.Exceptions;

public class PagingException : BffException
{
    public PagingException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
