/*
 * Display entry for one replacement device, made of a name and a link.
 */
using System.Collections.Generic;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public class DeviceReplacement
    {
        public string Name { get; set; }
        public string Hyperlink { get; set; }
    }
}
