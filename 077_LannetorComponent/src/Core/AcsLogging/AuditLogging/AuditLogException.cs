/*
 * Exception for audit logging failures, with the three usual Exception constructors.
 */
namespace Lannetor.Component.Core.AcsLogging.AuditLogging;

public class AuditLogException : Exception
{
    public AuditLogException() { }

    public AuditLogException(string message) : base(message) { }

    public AuditLogException(string message, Exception innerException) : base(message, innerException) { }
}
