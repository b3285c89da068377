using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Common.UI.Controls.Web.Private.Navigation;
using Telvonex.UI.Components;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The embedded web view: which bootstrap scripts a page gets as its injected values change.
    /// </summary>
    public class WebAndDialogsTests
    {
        [Fact]
        public async Task ThemeScript_IsRemoved_WhenThemeInjectionIsTurnedOff()
        {
            var removed = new List<string>();
            var target = Fake<IWebViewScriptTarget>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_IsReady": return true;
                    case "AddScriptToExecuteOnDocumentCreatedAsync": return Task.FromResult("theme-script");
                    case "RemoveScriptToExecuteOnDocumentCreated": removed.Add((string)args[0]); return null;
                    default: return null;
                }
            });
            var settings = new LocalStorageSettings { IsSetThemeEnabled = true };
            var host = new WebViewHost(target, Fake<IThemeSelectorService>.Create(), settings, () => Task.CompletedTask);
            await host.RegisterScriptsAsync();

            settings.IsConnectedToNonVapixDevice = true;
            await host.RegisterScriptsAsync();

            Assert.Equal(new[] { "theme-script" }, removed);
        }
    }
}
