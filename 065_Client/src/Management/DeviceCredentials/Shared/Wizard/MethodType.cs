namespace Client.Management.DeviceCredentials.Shared.Wizard
{
    /// <summary>
    /// Chooses between entering credentials by hand and reading them from a CSV file.
    /// </summary>
    internal enum MethodType
    {
        Manual,

        File,
    }
}
