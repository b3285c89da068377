using AcmConfig.ApplicationSettings;
using CA.Core.ApplicationSettings;

namespace MimetoConfig.ApplicationSettings
{
    public class MimetoLocations : AcmLocations
    {
        public MimetoLocations(IProductInformation productInformation)
            : base(productInformation)
        {
        }
    }
}
