using AcmConfig.ApplicationSettings;

namespace MimetoConfig.ApplicationSettings
{
    /// <summary>
    /// The client talks to the ACM server, so it takes the ACM service suffix.
    /// </summary>
    public class MimetoWcfSettings : AcmWcfSettings
    {
    }
}
