/*
 * Managed class marshalled sequentially with Unicode strings, its fields ordered like the Win32
 * NETRESOURCE structure for platform invoke; the four strings start empty, not null.
 */
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Storage
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class NetResource
    {
        public int DwScope;
        public int DwType;
        public int DwDisplayType;
        public int DwUsage;
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string LpLocalName = "";
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string LpRemoteName = "";
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string LpComment = "";
        [MarshalAs(UnmanagedType.LPWStr)]
        public string LpProvider = "";
    }
}
