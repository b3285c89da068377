namespace Client.Application.Workspace.Private.Permission
{
    /// <summary>
    /// Whether the user may open a workspace. Allowed is another name of Granted (the log and camera management
    /// evaluators use it; the callers compare with Granted).
    /// </summary>
    public enum Access
    {
        Unknown,
        Granted,
        Denied,
        Allowed = Granted
    }
}
