namespace WindowsClientApi.Video.CameraCore.Dtos
{
    /// <summary>
    /// Not a DataContract, so it serializes as a plain enum.
    /// </summary>
    public enum RemoveCameraResultCodeDto
    {
        Ok,
        AlreadyRemovedError,
        AlreadyInMaintenance,
        UnspecifiedError,

        // Values the newer client pages use.
        Pending
    }
}
