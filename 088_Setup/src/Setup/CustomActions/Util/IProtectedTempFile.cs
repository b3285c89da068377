using System;

namespace Setup.CustomActions.Util
{
    /// <summary>
    /// A temporary file only administrators and LocalSystem can read, deleted when disposed.
    /// </summary>
    internal interface IProtectedTempFile : IDisposable
    {
        string FullName { get; }
    }
}
