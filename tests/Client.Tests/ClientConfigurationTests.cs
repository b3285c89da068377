using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Configuration.ClientPage.Private.Acs.Streaming;
using Client.Configuration.Storage.Management.Data;
using Client.Configuration.Storage.Management.UI;
using Client.Configuration.Tab;
using Client.Configuration.WebPage;
using Client.Views.Settings;
using Telvonex.ClientCommunication.Servers;
using Telvonex.MediaEngine.Services.DisplayAdapter;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using WindowsClientApi.Common;
using WindowsClientApi.Services.WebPages.Dtos;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Client configuration pages: the streaming page on a machine without display adapters, the plugin pages of
    /// servers sharing a page key, and the storage usage following its model. The client's Resources answer each key
    /// with its name while these run (see DeviceManagementCollection).
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class ClientConfigurationTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly object previousResources;

        public ClientConfigurationTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
        }

        [Fact]
        public void StreamingPage_LoadedWithoutDisplayAdapters_TurnsHardwareDecodingOff()
        {
            object mode = HardwareDecodingMode.Auto;
            var settings = Fake<IRenderingClientSettings>.Create((name, args) =>
            {
                if (name == "set_HardwareDecodingMode")
                    mode = args[0];
                return name == "get_HardwareDecodingMode" ? mode : null;
            });
            var adapters = Fake<IDisplayAdapterService>.Create((name, args) =>
                name == nameof(IDisplayAdapterService.GetDisplayAdapterInformation) ? new DisplayAdapterInformation[0] : null);
            var page = new ClientStreamingViewModel(null, null, settings, adapters, Fake<IServerInformationService>.Create(), null, null);

            page.OnLoaded();

            Assert.Equal(HardwareDecodingMode.Off, settings.HardwareDecodingMode);
            Assert.False(page.IsHardwareDecodingModeSelectionEnabled);
        }

        [Fact]
        public void PluginPages_OfTwoServersSharingAKey_StayOneEntryWhenTheCacheOrderChanges()
        {
            var key = Guid.NewGuid();
            var first = WebPage(key, new ServerId(Guid.NewGuid()));
            var second = WebPage(key, new ServerId(Guid.NewGuid()));
            IReadOnlyList<PluginWebPageModel> cached = new[] { first, second };
            var cache = Fake<IWebPageCacheService>.Create((name, args) =>
                name == nameof(IWebPageCacheService.GetWebPageModels) ? cached.Where((Func<PluginWebPageModel, bool>)args[0]).ToList() : null);
            var service = new PluginWebPageConfigurationItemRefreshService(cache, model => new PluginWebPageConfigurationViewModel(model, _ => null));
            var items = new ConcurrentObservableCollection<IConfigurationItem>();

            service.Refresh(items);
            cached = new[] { second, first };
            service.Refresh(items);

            var shown = Assert.Single(items.OfType<PluginWebPageConfigurationViewModel>());
            Assert.Equal(second.ServerId, shown.ServerId);
        }

        [Fact]
        public void StorageUsage_ReloadedWithTheSameStorage_FollowsItsChanges()
        {
            var storage = new StorageModel(1, 1, new ServerId(Guid.NewGuid())) { Capacity = 1000, Free = 300, MaxUsePercent = 70, RecordingsSize = 500 };
            var usage = new StorageUsageViewModel { StorageModel = storage };

            usage.OnUnloaded();
            usage.OnLoaded();
            storage.Free = 200;

            Assert.Equal(200UL, usage.FreeSizeInBytes);
        }

        [Fact]
        public void StorageUsage_FreeSpaceShrinkingBelowTheMaxUse_ShowsTheWarning()
        {
            var storage = new StorageModel(1, 1, new ServerId(Guid.NewGuid())) { Capacity = 1000, Free = 300, MaxUsePercent = 70, RecordingsSize = 500 };
            var usage = new StorageUsageViewModel { StorageModel = storage };
            Assert.False(usage.ShowRecommendedMaxUsePercentInfo);

            storage.Free = 100;

            Assert.True(usage.ShowRecommendedMaxUsePercentInfo);
        }

        private static PluginWebPageModel WebPage(Guid key, ServerId server)
        {
            return new PluginWebPageModel("plugin", 4, server, key, new Uri("http://127.0.0.1/page"), "help", "page", "Page", "Page", "Plugins", 1,
                ProductionStatus.Undefined, null, PresentationPlace.ConfigurationList);
        }
    }
}
