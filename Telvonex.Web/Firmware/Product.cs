using System.Collections.Generic;

namespace Telvonex.Web.Firmware
{
    /// <summary>
    /// A product of the firmware portal and the firmware versions offered for it.
    /// </summary>
    public class Product
    {
        public Product(string name, IReadOnlyList<Software> firmwareList)
        {
            Name = name;
            FirmwareList = firmwareList;
        }

        public string Name { get; }

        public IReadOnlyList<Software> FirmwareList { get; }
    }
}
