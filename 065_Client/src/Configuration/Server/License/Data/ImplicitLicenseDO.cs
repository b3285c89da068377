/*
 * License data object whose static LicenseKey always returns a fixed value.
 */
namespace Client.Configuration.Server.License.Data
{
    public class ImplicitLicenseDO : LicenseBaseDO
    {
        public static string LicenseKey => string.Empty;
    }
}
