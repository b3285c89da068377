/*
 * Imports the Windows shell comparison that treats digit runs as numbers, so "item2" sorts before
 * "item10".
 */
using System.Runtime.InteropServices;

namespace Client.Common.UI.Controls.NaturalSorting;
internal static class NativeMethods
{
    [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
    public static extern int StrCmpLogicalW(string psz1, string psz2);
}
