/*
 * Contract for a license splash component that callers start and stop.
 */
namespace Client.Common.LicenseHandlingNew
{
    public interface ILicenseSplashService
    {
        void Start();

        void Stop();
    }
}
