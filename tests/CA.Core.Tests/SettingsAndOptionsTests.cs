using CA.Core.ApplicationSettings;
using Telvonex.Core.Contracts;
using Xunit;

namespace CA.Core.Tests
{
    public class SettingsAndOptionsTests
    {
        private sealed class ProductInformation : IProductInformation
        {
            public string CompanyName => "Telvonex";
            public string ProductName => "Test";
            public string ProductUIName => ProductName;
            public string ProductUIFullName => ProductName;
            public string ProductVersion => "1.0";
            public string FileVersion => "1.0";
            public string Copyright => string.Empty;
            public TelvonexProduct TelvonexProduct => TelvonexProduct.Acs;
            public TelvonexProductType TelvonexProductType => TelvonexProductType.Server;
        }

        [Fact]
        public void SettingsService_hands_out_what_was_registered_under_the_type_until_Init()
        {
            SettingsService.Init();
            var productInformation = new ProductInformation();
            SettingsService.Register<IProductInformation>(productInformation);

            Assert.Same(productInformation, SettingsService.Get<IProductInformation>());
            Assert.Throws<ContractException>(() => SettingsService.Get<ILocations>());

            SettingsService.Init();
            Assert.Throws<ContractException>(() => SettingsService.Get<IProductInformation>());
        }

        [Fact]
        public void CommandLineOptions_parse_flags_and_arguments_in_every_form()
        {
            var options = new CommandLineOptions(new[] { "--port=29204", "-s", "name", "My Server", "logpath" });
            options.SetOpts("s", "start", "port=", "name=", "logpath=?", "backupdir=");

            options.Parse();

            Assert.True(options.IsDefined("s"));
            Assert.False(options.IsDefined("start"));
            Assert.Equal("29204", options.GetOptionArg("PORT"));
            Assert.Equal("My Server", options.GetOptionArg("name"));
            Assert.True(options.IsDefined("logpath"));
            Assert.False(options.HasArgument("logpath"));
        }

        [Theory]
        [InlineData("--unknown")]
        [InlineData("--port")]
        [InlineData("--start=yes")]
        public void CommandLineOptions_refuse_undeclared_names_and_misplaced_arguments(string arg)
        {
            var options = new CommandLineOptions(new[] { arg });
            options.SetOpts("start", "port=");

            Assert.Throws<CommandLineOptionException>(() => options.Parse());
        }
    }
}
