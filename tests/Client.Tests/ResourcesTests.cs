using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using AcsConfig.ApplicationSettings;
using CA.Core;
using CA.Core.ApplicationSettings;
using Client.Application.DiagnosticsReport.Private.Process;
using Client.Properties;
using Telvonex.Themes.ThemeImage;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The client's strings, bitmap and configuration sheet template read through its Resources class, as the program
    /// reads them, and the file player the export copies. Run apart from the parallel tests: two test classes swap in a
    /// key-name resource manager meanwhile.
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

        [Fact]
        public void EachThemeImageTheCodeNamesIsBuiltIntoTheClientForEveryThemeAProgramSets()
        {
            var client = typeof(Resources).Assembly;
            var parts = new HashSet<string>();
            using (var reader = new ResourceReader(client.GetManifestResourceStream("Client.g.resources")))
            {
                var entry = reader.GetEnumerator();
                while (entry.MoveNext())
                {
                    parts.Add((string)entry.Key);
                }
            }

            Type[] types;
            try
            {
                types = client.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            // (DeviceIconPath's names, built from a device's type and status, are not among these.)
            var names = types.Where(t => t.IsSubclassOf(typeof(ThemeImageExtension)))
                .Select(t => (string)t.GetField("ImageFileName").GetValue(null)).ToList();

            Assert.True(names.Count >= 166);
            foreach (var theme in new[] { "Acs.Light", "Generic", "Telvonex.Blue", "YellowDark", "YellowLight" })
            {
                Assert.All(names, name => Assert.Contains(("Themes/" + theme + "/" + name).ToLowerInvariant(), parts));
            }
        }

        [Fact]
        public void TheFilePlayerAnExportCopiesIsFoundUnderTheAcsClientsFileName()
        {
            // As the export's CopyFilePlayer looks it up (First() throws when no resource ends with the name)
            ILocations locations = new AcsLocations(Fake<IProductInformation>.Create(), null);
            var client = Assembly.Load("Client");

            var resource = client.GetManifestResourceNames().First(r => r.EndsWith(locations.TelvonexPlayerFileName, StringComparison.OrdinalIgnoreCase));

            using (var stream = client.GetManifestResourceStream(resource))
            {
                Assert.NotNull(stream);
            }
        }

        [Fact]
        public void TheFilePlayerStandsInTheProgramsFolder_WhereTheTabStartsExportCopiesItFrom()
        {
            // ExportRecordingTask.CopyFilePlayer reads it from the entry assembly's folder, the program's base folder
            // (the test runner has no entry assembly here): Client's build puts it beside each program built on it
            // (022_AcsClient, as these tests)
            ILocations locations = new AcsLocations(Fake<IProductInformation>.Create(), null);

            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, locations.TelvonexPlayerFileName)));
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ResourcesCollection
    {
        public const string Name = "Client resources";
    }
}
