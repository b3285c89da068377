using System;
using CA.Core;
using CA.Core.FeatureToggling;
using Xunit;

namespace CA.Core.Tests
{
    /// <summary>Development toggles from a start's command line; no argument switches a licence warning off.</summary>
    public class DevelopmentFeaturesTests
    {
        [Fact]
        public void Apply_SetsTheProductsToggle_ButLeavesTheLicenceWarningsOn()
        {
            DevelopmentFeaturesConfiguration.Apply(new[] { "--IgnoreLicenseWarnings", "--SraEnableLocal=true" }, TelvonexProductType.Client);
            try
            {
                Assert.True(DevelopmentFeatures.SraEnableLocal);
                Assert.False(DevelopmentFeatures.IgnoreLicenseWarnings);
            }
            finally
            {
                AppContext.SetSwitch("Switch.Telvonex.DevelopmentFeatures.SraEnableLocal", false);
            }
        }
    }
}
