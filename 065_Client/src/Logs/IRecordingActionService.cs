namespace Client.Logs;

using Client.Common;
using System;
using System.Collections.Generic;

/// <summary>
/// Opens an action tab for camera and time pairs, returning a bool.
/// </summary>
public interface IRecordingActionService
{
    bool OpenActionTab(IReadOnlyList<Tuple<CameraId, DateTime>> camerasAndPositions);
}
