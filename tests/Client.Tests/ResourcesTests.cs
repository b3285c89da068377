using System.Drawing;
using System.Globalization;
using Client.Application.DiagnosticsReport.Private.Process;
using Client.Properties;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The client's strings, bitmap and configuration sheet template read through its Resources class, as the program
    /// reads them. Run apart from the parallel tests: two test classes swap in a key-name resource manager meanwhile.
    /// </summary>
    [Collection(ResourcesCollection.Name)]
    public class ResourcesTests
    {
        [Fact]
        public void KeysOfEveryDesignerSetAreEmbedded_AndAFormatTakesItsArguments()
        {
            Assert.Equal("Help", Resources.Help);
            Assert.False(string.IsNullOrEmpty(Resources.License_AddMoreLicenses));
            Assert.False(string.IsNullOrEmpty(Resources.ManualRecorderButton_Rec));
            Assert.False(string.IsNullOrEmpty(Resources.LogOnErrorMessage_CertificateWarning));

            var name = string.Format(CultureInfo.CurrentCulture, Resources.AutoViewFrame_Name_split, 3, 2);
            Assert.Contains("3", name);
            Assert.Contains("2", name);

            using (Bitmap banner = Resources.TopBanner)
            {
                Assert.True(banner.Width > 0);
            }
        }

        [Fact]
        public void ConfigurationSheetRendersThroughTheEmbeddedTemplate()
        {
            var sheet = new ClientConfigurationSheet(null, null, null, null);

            var html = sheet.ConvertToHtml("<ConfigurationSheet><Section Name=\"Servers\"><Setting Name=\"Address\" Value=\"127.0.0.1\"/></Section></ConfigurationSheet>");

            Assert.Contains("Servers", html);
            Assert.Contains("127.0.0.1", html);
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ResourcesCollection
    {
        public const string Name = "Client resources";
    }
}
