/*
 * An exception type that carries only a caller-supplied message and adds no members of its own.
 */
namespace DbConsole;

public class OperationFailedException(string message) : Exception(message)
{
}
