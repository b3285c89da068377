using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Xunit;

namespace Telvonex.UI.Tests
{
    public class CommandTests
    {
        private sealed class RenameDialogViewModel : DialogViewModelBase
        {
            public string NewName { get; set; }

            public int OkCalls { get; private set; }

            protected override bool OnOkCanExecute(object parameter) => !string.IsNullOrEmpty(this.NewName);

            protected override bool OnOk()
            {
                this.OkCalls++;
                return this.NewName != "taken";
            }
        }

        [Fact]
        public void RelayCommand_ParameterAndPredicate()
        {
            object received = null;
            var command = new RelayCommand(p => received = p, p => p is string);

            Assert.False(command.CanExecute(42));
            Assert.True(command.CanExecute("x"));

            command.Execute("x");
            Assert.Equal("x", received);
            Assert.Throws<ArgumentNullException>(() => new RelayCommand((Action)null));
        }

        [Fact]
        public async Task RelayCommandAsync_CannotRunAgainWhileRunning()
        {
            var release = new TaskCompletionSource<bool>();
            var runs = 0;
            var command = new RelayCommandAsync(async () =>
            {
                runs++;
                await release.Task;
            });

            var first = command.ExecuteAsync(null);
            Assert.True(command.IsExecuting);
            Assert.False(command.CanExecute(null));

            release.SetResult(true);
            await first;

            Assert.True(command.CanExecute(null));
            Assert.Equal(1, runs);
        }

        [Fact]
        public async Task RelayCommandAsync_CanExecuteWhileExecuting_RunsAgainWhileRunning()
        {
            // As the system report window's (090) Generate button, which turns into Cancel while its report runs.
            var release = new TaskCompletionSource<bool>();
            var runs = 0;
            var command = new RelayCommandAsync(async () =>
            {
                if (++runs == 1)
                {
                    await release.Task;
                }
            }) { CanExecuteWhileExecuting = true };

            var first = command.ExecuteAsync(null);
            Assert.True(command.CanExecute(null));
            await command.ExecuteAsync(null);

            Assert.Equal(2, runs);
            release.SetResult(true);
            await first;
        }

        [Fact]
        public async Task DialogOk_ClosesWithTrueOnlyWhenOnOkAgrees()
        {
            var results = new System.Collections.Generic.List<object>();
            var dialog = new RenameDialogViewModel { DialogResultCommand = new RelayCommand(r => results.Add(r)) };
            var ok = (RelayCommandAsync)dialog.OkCommand;

            Assert.False(ok.CanExecute(null));

            dialog.NewName = "taken";
            await ok.ExecuteAsync(null);
            Assert.Empty(results);

            dialog.NewName = "free";
            await ok.ExecuteAsync(null);
            Assert.Equal(new object[] { true }, results);

            dialog.CancelCommand.Execute(null);
            Assert.Equal(new object[] { true, false }, results);
            Assert.Equal(2, dialog.OkCalls);
        }
    }
}
