/*
 * Holds the outcome of a camera rename: a success carries the camera id and new name, and a
 * failure carries only the exception.
 */
namespace Client.Views.Navigation;

using System;

public class ChangeNameResult
{
    public ChangeNameResult(int cameraId, string newName)
    {
        CameraId = cameraId;
        NewName = newName;
    }

    public ChangeNameResult(Exception exception)
    {
        Exception = exception;
    }

    public bool IsSuccessful => Exception == null;

    public int CameraId { get; }

    public string NewName { get; }

    public Exception Exception { get; }
}
