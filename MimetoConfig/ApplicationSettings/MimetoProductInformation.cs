using AcmConfig.ApplicationSettings;

namespace MimetoConfig.ApplicationSettings
{
    /// <summary>
    /// Product information of the Mimeto client: that of the ACM product it connects to.
    /// </summary>
    public class MimetoProductInformation : AcmProductInformation
    {
    }
}
