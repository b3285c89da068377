namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    /// <remarks>
    /// https://docs.microsoft.com/en-us/windows/desktop/api/winuser/ns-winuser-rid_device_info_mouse
    /// </remarks>
    public readonly struct RawInputMouseInfo
    {
        private readonly int dwId;

        private readonly int dwNumberOfButtons;

        private readonly int dwSampleRate;

        private readonly int fHasHorizontalWheel;
    }
}
