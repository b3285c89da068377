namespace System.Windows
{
    // The visibility enum that the client's view models expose to their views (see PresentationCore.csproj).
    public enum Visibility : byte
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
