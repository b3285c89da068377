namespace Client.Application.Hotkey.Private.SpaceMouseRawInput
{
    /// <remarks>
    /// https://docs.microsoft.com/en-us/windows/desktop/api/winuser/ns-winuser-rid_device_info_keyboard
    /// </remarks>
    public readonly struct RawInputKeyboardInfo
    {
        private readonly int dwType;

        private readonly int dwSubType;

        private readonly int dwKeyboardMode;

        private readonly int dwNumberOfFunctionKeys;

        private readonly int dwNumberOfIndicators;

        private readonly int dwNumberOfKeysTotal;
    }
}
