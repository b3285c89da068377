namespace WindowsClientApi.DeviceHandling.UserHandling
{
    using System;

    /// <summary>
    /// Password rules a device enforces (flags: a device may enforce several).
    /// </summary>
    [Flags]
    public enum PasswordPolicies
    {
        None = 0,
        Default = None,
        MinimumLength15 = 1,
        MinimumComplexity = 2,
    }
}
