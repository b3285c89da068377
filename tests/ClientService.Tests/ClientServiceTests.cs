using System;
using ClientService.Private;
using Xunit;

namespace ClientService.Tests
{
    public class ClientServiceTests
    {
        [Fact]
        public void Install_request_runs_the_installer_and_answers_its_exit_code()
        {
            var response = InstallHandler.HandleRequest("INSTALL: /bin/sh;-c \"exit 3\";false;false", shouldVerifyFile: false);

            Assert.Equal("EXITCODE: 3", response);
        }

        [Fact]
        public void An_unsigned_installer_is_refused_when_the_service_verifies_it()
        {
            // /bin/true carries no Authenticode signature; run, it would answer "EXITCODE: 0".
            var response = InstallHandler.HandleRequest("INSTALL: /bin/true;", shouldVerifyFile: true);

            Assert.StartsWith(MessageCodes.ErrorResponse, response);
            Assert.Equal("EXITCODE: 0", InstallHandler.HandleRequest("INSTALL: /bin/true;", shouldVerifyFile: false));
        }

        [Theory]
        [InlineData("UNINSTALL: /tmp/setup.exe")]
        [InlineData("")]
        public void Anything_but_an_install_request_is_an_unknown_request(string request)
        {
            Assert.Equal("ERROR: Unknown request " + request, InstallHandler.HandleRequest(request, shouldVerifyFile: false));
        }

        [Fact]
        public void An_installer_that_cannot_start_is_an_error_response()
        {
            var response = InstallHandler.HandleRequest("INSTALL: /nonexistent/setup.exe;", shouldVerifyFile: false);

            Assert.StartsWith(MessageCodes.ErrorResponse, response);
        }
    }
}
