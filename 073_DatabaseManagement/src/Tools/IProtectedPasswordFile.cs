/*
 * A disposable object that exposes one file's full path as a string.
 */
namespace DatabaseManagement.Tools;

internal interface IProtectedPasswordFile : IDisposable
{
    string FullName { get; }
}
