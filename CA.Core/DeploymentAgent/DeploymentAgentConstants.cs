namespace CA.Core.DeploymentAgent
{
    /// <summary>
    /// Names inside a deployment agent bundle folder (bundles\&lt;bundle&gt;).
    /// </summary>
    public static class DeploymentAgentConstants
    {
        public const string BundleStateDirectoryName = "state";

        public const string BundleManifestFileName = "manifest.json";
    }
}
