/*
 * Exposes a nullable marker time that callers can read, set or clear with null.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Private
{
    internal interface IRecordingsContainer
    {
        DateTime? MarkerDateTime { get; set; }
    }
}
