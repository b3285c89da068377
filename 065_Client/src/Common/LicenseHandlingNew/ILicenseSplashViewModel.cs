namespace Client.Common.LicenseHandlingNew
{
    /// <summary>
    /// The view model SplashService shows the license splash window over.
    /// </summary>
    public interface ILicenseSplashViewModel
    {
    }
}
