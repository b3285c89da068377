using System;
using System.Linq;
using Client.LiveView.Views.Data;
using Telvonex.ClientCommunication.Servers;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The live views' cached frames as the view cache refreshes them from the server (ViewFrameList.Update).
    /// </summary>
    public class ViewFrameListTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000126"));

        [Fact]
        public void ViewFrameList_IdNowHoldsAFrameOfAnotherType_KeepsTheNewFrame()
        {
            var cached = new ViewFrameList { { 10, new GroupViewFrame(10, 1, Server) { Name = "Old group" } } };
            var page = new WebpageViewFrame(10, 1, Server) { Name = "Intranet", Uri = "http://intranet/" };

            cached.Update(new ViewFrameList { { 10, page } });

            Assert.Same(page, cached.GetById(10));
        }

        [Fact]
        public void ViewFrameList_ContainerItemChangesType_ReplacesThatItemInItsOwnSlot()
        {
            var group = new GroupViewFrame(20, 1, Server);
            var first = Item(new GroupLayoutItem(1, 1, Server, false), 0);
            var second = Item(new GroupLayoutItem(2, 1, Server, false), 1);
            group.LayoutItems.AddRange(new LayoutItem[] { first, second, Item(new GroupLayoutItem(3, 1, Server, false), 2) });
            var cached = new ViewFrameList { { 20, group } };

            var refreshed = new GroupViewFrame(20, 2, Server);
            refreshed.LayoutItems.AddRange(new LayoutItem[] { Item(new HotspotLayoutItem(1, 1, Server, false), 0), Item(new GroupLayoutItem(2, 1, Server, false), 1), Item(new GroupLayoutItem(3, 1, Server, false), 2) });
            cached.Update(new ViewFrameList { { 20, refreshed } });

            Assert.Equal(new int?[] { 1, 2, 3 }, group.LayoutItems.Select(item => item.Id).ToArray());
            Assert.IsType<HotspotLayoutItem>(group.LayoutItems[0]);
            // the untouched item stays the instance its view models hold
            Assert.Same(second, group.LayoutItems[1]);
            Assert.True(first.IsRemoved);
        }

        [Fact]
        public void ViewFrameList_WebPageGetsANewAddress_ReportsTheFrameUpdated()
        {
            var page = new WebpageViewFrame(30, 4, Server) { Name = "Dashboard", Uri = "http://old/" };
            var cached = new ViewFrameList { { 30, page } };
            var updates = 0;
            page.Updated += (sender, e) => updates++;

            cached.Update(new ViewFrameList { { 30, new WebpageViewFrame(30, 4, Server) { Name = "Dashboard", Uri = "http://new/" } } });

            Assert.Equal("http://new/", page.Uri);
            Assert.Equal(1, updates);
        }

        private static LayoutItem Item(LayoutItem item, int layoutIndex)
        {
            item.LayoutIndex = layoutIndex;
            return item;
        }
    }
}
