namespace Client.Application.Workspace
{
    /// <summary>
    /// Serializable, so values can be stored; adding members at the end keeps stored values valid.
    /// </summary>
    [System.Serializable]
    public enum WorkspaceIdentifier
    {
        /// <summary>
        /// Default value (zero), for no known workspace.
        /// </summary>
        Unknown,

        /// <summary>
        /// Camera/General management workspace.
        /// </summary>
        CameraManagement,

        /// <summary>
        /// Log workspace.
        /// </summary>
        Log,

        /// <summary>
        /// Recording workspace.
        /// </summary>
        Recordings,

        /// <summary>
        /// Live View workspace.
        /// </summary>
        LiveView,

        /// <summary>
        /// Configuration workspace.
        /// </summary>
        Configuration,

        /// <summary>
        /// Tabs workspace.
        /// </summary>
        Tabs
    }
}
