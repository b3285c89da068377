/*
 * ClientException derives straight from Exception and TargetsException from CoreException, so only
 * the latter is caught by CoreException handlers.
 */
using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Clients.Exceptions
{
    public class ClientException(string message, Exception innerException = null) : Exception(message, innerException);


    public class TargetsException(string message, Exception innerException = null) : CoreException(message, innerException);
}
