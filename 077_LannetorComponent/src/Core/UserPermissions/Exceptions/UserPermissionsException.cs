/*
 * Exception for user-permission failures, passing message and inner exception to CoreException.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.UserPermissions.Exceptions;

public class UserPermissionsException(string message, Exception innerException) : CoreException(message, innerException);
