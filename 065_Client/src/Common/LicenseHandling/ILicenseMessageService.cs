/*
 * Contract with one call that starts the license nagging.
 */
namespace Client.Common.LicenseHandling
{
    public interface ILicenseMessageService
    {
        void StartNagging();
    }
}
