namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Method that writes data to target.
    /// </summary>
    public delegate void TargetWriter(byte[] buffer, int offset, int count);
}
