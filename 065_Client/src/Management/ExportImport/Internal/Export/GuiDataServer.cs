using System.Linq;

namespace Client.Management.ExportImport.Internal.Export
{
    /// <summary>
    /// Describes a system from which license or system configuration information is exported,
    /// and to which the exported information is imported.
    /// </summary>
    /// 
    /// <seealso cref="ExportInfo_v2"/>

    public class GuiDataServer
    {
        /// <summary>
        /// Name and Address together form the combo-box text "Name (Address)".
        /// </summary>
        public GuiDataServer(string name, string address)
        {
            this.Name = name;
            this.Address = address;
        }

        public string Name { get; }

        public string Address { get; }
    }
}
