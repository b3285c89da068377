using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CA.Core.WebProxy.ProxyEndpointListener;
using Client.Application.Settings;
using Client.Common.Cache;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Control;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using Client.Views;
using Client.Views.Data;
using Client.Views.Navigation;
using Client.Views.Navigation.Private;
using Client.Views.Navigation.Tree.Cameras;
using Client.Views.Navigation.Tree.Views;
using Client.Views.OnScreenControl;
using Client.Views.Web;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using WindowsClientApi.Services.OnScreenControl;
using WindowsClientApi.Services.Views;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The saved-views tree and camera list, the on-screen control submenus, a tile's own settings and web page views.
    /// </summary>
    public class NavigationAndWebTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000103"));

        [Fact]
        public void ViewRoot_FlushRemovesAnEarlierViewAndAddsOneAfterAKeptView_KeepsTheLayoutOrder()
        {
            var root = new RootViewFrame(1, 1, Server, "Server") { HasAccess = true };
            LayoutItem View(int id) => new ViewGroupLayoutItem(new GridViewFrame(id, 1, Server) { HasAccess = true }, 0);
            LayoutItem a = View(2), b = View(3), c = View(4), d = View(5);
            root.LayoutItems.AddRange(new[] { a, b, c });
            EventHandler<FlushPerformedEventArgs> flushed = null;
            var cache = Fake<IViewCacheService>.Create((name, args) =>
            {
                if (name == "get_Roots")
                    return new List<RootViewFrame> { root };
                if (name == "GetServerRoot")
                    return root;
                if (name == "add_FlushPerformed")
                    flushed += (EventHandler<FlushPerformedEventArgs>)args[0];
                return null;
            });
            var service = new ViewRootService(cache, (frame, item) => new ViewItemModel(frame, item));
            service.Subscribe();

            // a is removed; d is added between b and c
            root.LayoutItems.Clear();
            root.LayoutItems.AddRange(new[] { b, d, c });
            flushed(cache, new FlushPerformedEventArgs(Server));

            Assert.Equal(new[] { b, d, c }, service.Root.Children.Single().Children.Select(child => child.LayoutItem));
        }

        [Fact]
        public void CameraList_StepWhileACameraIsSelectedAndTheListIsEmpty_SelectsNothing()
        {
            var list = new CameraNavigationViewModel(Fake<IDispatcherService>.Create())
            {
                Cameras = new ConcurrentObservableCollection<CameraItemModel>(),
            };
            list.SelectedItems.Add(new CameraItemModel(null, _ => null, null, new CameraModel(3, 1, Server)));

            list.SelectNext();
            Assert.Null(list.NavigateToCamera);
            list.SelectPrevious();
            Assert.Null(list.NavigateToCamera);
        }

        [Fact]
        public void ViewTree_RootReplacedByATreeOfOneServer_ShowsThatServer()
        {
            var tree = ViewTree();
            tree.RootItem = RootOfOneServer();
            tree.OnLoaded();

            var next = RootOfOneServer();
            tree.RootItem = next;

            Assert.Same(next.Children.Single(), tree.InternalRootItem);
        }

        [Fact]
        public void ViewTree_RootClearedWhileLoaded_DoesNotThrow()
        {
            var tree = ViewTree();
            tree.RootItem = RootOfOneServer();
            tree.OnLoaded();

            tree.RootItem = null;
        }

        [Fact]
        public void OnScreenControlSubmenu_ChoiceFeatureWithAFixedJsonParameter_SendsTheParameterWithItsKeyAndValue()
        {
            var fixedParameter = new JsonFixedParameter { ParameterName = "type", ParameterType = ParameterType.JsonFixed, JsonKey = "type", JsonValue = "fan" };
            var choice = new MultiOptionParameter
            {
                ParameterName = "speed",
                ParameterType = ParameterType.MultiOption,
                Values = new[] { new MultiOptionValue("low", "Low"), new MultiOptionValue("high", "High") },
            };
            var feature = new DeviceFeature(new List<UserTypeDto> { UserTypeDto.Operator }, "fan", "Fan", null, null, null, null, null, null, null,
                false, null, new List<ParameterBase> { choice, fixedParameter });
            var service = new OnScreenControlMenuItemService(null, null, null, null, null, null);

            var items = (IList<MenuItemViewModel>)typeof(OnScreenControlMenuItemService)
                .GetMethod("CreateDirectDeviceFeatureMenuItems", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(service, new object[] { feature, false });

            var sent = DtoDoConverter.ConvertToFeatureDto(((OnScreenControlCommandParameter)items.First().CommandParameter).Feature).Parameters;
            var sentFixed = sent.OfType<JsonFixedParameterDto>().Single();
            Assert.Equal(("type", "fan"), (sentFixed.JsonKey, sentFixed.JsonValue));
        }

        [Fact]
        public void Tile_ShowOverlaysSet_KeepsTheValueSet()
        {
            var tile = new Tile(null);

            tile.ShowOverlays = true;

            Assert.True(tile.ShowOverlays);
        }

        [Fact]
        public void Tile_SettingsCopiedFromATileWithoutALayoutItem_CopiesTheRest()
        {
            var tile = new Tile(new ViewGroupLayoutItem(new GridViewFrame(Server), 2));

            tile.CopySettings(new Tile(null) { IsExpanded = true });

            Assert.True(tile.IsExpanded);
            Assert.Equal(2, tile.LayoutItem.LayoutIndex);
        }

        [Fact]
        public void WebPageView_PageWithAQuery_LoadsThroughTheEndpointWithTheQuery()
        {
            var endpoints = Endpoints();
            var page = new WebpageViewFrame { Uri = "http://camera.example/page?id=3#top", WebPageId = 7 };
            var view = new WebViewModel(new ViewGroupLayoutItem(page, 0), null, Guid.Empty, endpoints, Fake<IWebPageCacheService>.Create(),
                Fake<IWebPageRequestEditor>.Create(), _ => Browser());
            var pluginView = new PluginWebViewModel(new ViewGroupLayoutItem(page, 0), null, Guid.Empty, Fake<IWebPageCacheService>.Create(),
                endpoints, Fake<IPluginWebPageRequestEditor>.Create(), (_, __) => Browser());

            view.OnLoaded();
            pluginView.OnLoaded();

            Assert.Equal("http://localhost:5103/page?id=3#top", view.WebBrowserViewModel.Address);
            Assert.Equal("http://localhost:5103/page?id=3#top", pluginView.WebBrowserViewModel.Address);
        }

        [Fact]
        public void WebView_BrowserOnARelativeAddress_HomeCannotBeUsed()
        {
            var page = new WebpageViewFrame { Uri = "help/index.html" };
            var view = new WebViewModel(new ViewGroupLayoutItem(page, 0), null, Guid.Empty, Endpoints(), Fake<IWebPageCacheService>.Create(),
                Fake<IWebPageRequestEditor>.Create(), _ => Browser());
            var baseView = new PlainWebView(new ViewGroupLayoutItem(page, 0)) { WebBrowserViewModel = { Address = "help/index.html" } };

            Assert.False(view.NavigateHomeCommand.CanExecute(null));
            Assert.False(baseView.NavigateHomeCommand.CanExecute(null));
        }

        [Fact]
        public void WebView_FrameReplacedWhileLoaded_FollowsTheNewFramesAddress()
        {
            var item = new ViewGroupLayoutItem(new WebpageViewFrame { Uri = "http://first.example/" }, 0);
            var view = new WebViewModel(item, null, Guid.Empty, Endpoints(), Fake<IWebPageCacheService>.Create(),
                Fake<IWebPageRequestEditor>.Create(), _ => Browser());
            var baseItem = new ViewGroupLayoutItem(new WebpageViewFrame { Uri = "http://first.example/" }, 0);
            var baseView = new PlainWebView(baseItem);
            view.OnLoaded();
            baseView.OnLoaded();

            var next = new WebpageViewFrame { Uri = "http://second.example/" };
            var baseNext = new WebpageViewFrame { Uri = "http://second.example/" };
            item.ViewFrame = next;
            baseItem.ViewFrame = baseNext;
            next.Uri = "http://third.example/";
            baseNext.Uri = "http://third.example/";

            Assert.Equal("http://third.example/", view.WebBrowserViewModel.Address);
            Assert.Equal("http://third.example/", baseView.WebBrowserViewModel.Address);
        }

        private static ViewNavigationViewModel ViewTree() =>
            new ViewNavigationViewModel(Fake<IViewFacade>.Create(), Fake<IProgressService>.Create(), Fake<IGeneralUserSettings>.Create(),
                Fake<IUserPermissionsCacheService>.Create(), _ => null, _ => null, _ => null, _ => null, _ => null, _ => null, _ => null,
                _ => null, _ => null);

        private static ViewItemModel RootOfOneServer()
        {
            var root = new ViewItemModel(new RootViewFrame(), null);
            root.Children.Add(new ViewItemModel(new RootViewFrame(1, 1, Server, "Server"), null) { Parent = root });
            return root;
        }

        /// <summary>Every endpoint opens at one local address.</summary>
        private static IWebBrowserEndpointService Endpoints()
        {
            var endpoint = Fake<IProxyEndpoint>.Create((name, args) => name == "get_Address" ? "http://localhost:5103" : null);
            return Fake<IWebBrowserEndpointService>.Create((name, args) =>
                name == "OpenEndpoint" ? Guid.NewGuid() : name == "GetEndpoint" && (Guid)args[0] != Guid.Empty ? endpoint : (object)null);
        }

        private sealed class Tile : ViewBase
        {
            public Tile(LayoutItem layoutItem) : base(layoutItem, null, Guid.Empty)
            {
            }
        }

        /// <summary>A web view that shows its frame's address as it is.</summary>
        private sealed class PlainWebView : WebViewModelBase
        {
            public PlainWebView(LayoutItem layoutItem) : base(layoutItem, null, Guid.Empty, Browser())
            {
            }

            protected override void Navigate() => WebBrowserViewModel.Address = ViewFrame?.Uri;
        }

        /// <summary>A browser that keeps the address it is sent to.</summary>
        private static IWebBrowserViewModel Browser()
        {
            string address = null;
            return Fake<IWebBrowserViewModel>.Create((name, args) =>
            {
                if (name == "set_Address")
                    address = (string)args[0];
                return name == "get_Address" ? address : null;
            });
        }
    }
}
