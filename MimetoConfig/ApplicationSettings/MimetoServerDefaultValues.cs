using AcmConfig.ApplicationSettings;
using CA.Core.ApplicationSettings;

namespace MimetoConfig.ApplicationSettings
{
    public class MimetoServerDefaultValues : AcmServerDefaultValues
    {
        public MimetoServerDefaultValues(ILocations locations)
            : base(locations)
        {
        }
    }
}
