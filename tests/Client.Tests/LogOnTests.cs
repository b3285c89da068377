using Client.Application.ApplicationArgument.Private;
using Client.Application.LogOn.Private.NewConnection;
using Client.Application.LogOn.Private.UI;
using Client.Configuration.Application.Settings.Servers;
using Telvonex.UI.Mvvm;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Log-on: the credentials a start's command line gives, and the credentials dialog shown for a server that uses the
    /// current Windows user.
    /// </summary>
    public class LogOnTests
    {
        [Fact]
        public void CommandLineStart_PlainTextPassword_IsUsedForTheLogOn()
        {
            var arguments = new ApplicationArgumentsService(null);
            arguments.RegisterArguments(new[] { "--switched", "--addressAndPort=srv-a:29204", "--userName=operator", "--password=secret" });

            Assert.True(new ServerDataInitializer(null, arguments, null, null).TryGetInitialServerFromCommandLine(out var chosen));
            Assert.Equal("secret", chosen.GetSingleServerData().Password);
        }

        [Fact]
        public void CredentialsDialog_ForAServerUsingTheCurrentWindowsUser_OkKeepsThatChoice()
        {
            var server = new ServerData { Address = "srv-a", IsUsingCurrentUser = true };
            var dialog = new ServerCredentialsDialogViewModel(server, null, null);
            bool? result = null;
            dialog.DialogResultCommand = new RelayCommand(value => result = (bool)value);

            dialog.OkCommand.Execute(null);

            Assert.True(result);
            Assert.True(server.IsUsingCurrentUser);
        }
    }
}
