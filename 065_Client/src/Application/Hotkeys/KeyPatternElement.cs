namespace Client.Application.Hotkeys
{
    /// <summary>
    /// The keypad buttons with a backlight, by their button index (the keypad lights buttons 12 to 16).
    /// </summary>
    public enum KeyPatternElement
    {
        LiveViewBacklight = 12,
        RecordingBacklight = 13,
        ViewBacklight = 14,
        LocateBacklight = 15,
        SelfHelpBacklight = 16,
    }
}
