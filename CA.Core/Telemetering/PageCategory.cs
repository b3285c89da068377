namespace CA.Core.Telemetering
{
    /// <summary>The kinds of page views the client reports (the page name of Telemetry.PageView).</summary>
    public static class PageCategory
    {
        public const string WindowLifetime = "WindowLifetime";

        public const string Command = "Command";

        public const string ConfigurationSubPage = "ConfigurationSubPage";
    }
}
