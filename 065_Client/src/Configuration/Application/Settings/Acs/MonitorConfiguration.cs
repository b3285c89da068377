/*
 * Ties a screen index to a layout item id on one server.
 */
using System;

namespace Client.Configuration.Application.Settings.Acs
{
    public class MonitorConfiguration
    {
        public int ScreenIndex { get; set; }
        public int LayoutItemId { get; set; }
        public Guid ServerId { get; set; }
    }
}
