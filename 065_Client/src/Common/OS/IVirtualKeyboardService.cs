namespace Client.Common.OS
{
    /// <summary>
    /// force asks to show the keyboard even where it would otherwise stay hidden.
    /// </summary>
    internal interface IVirtualKeyboardService
    {
        //
        // Summary:
        //     Show the keyboard if not visible.
        bool TryShowVirtualKeyboard(bool force);
    }
}
