using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;



namespace Client.Recording.WorkspaceRecordings.Export.Private
{
    /// <summary>
    /// Provides methods and constants that can interact with native libraries.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Gets the specified special folder path. This function is marked as obsolete.
        /// </summary>
        /// <param name="hwndOwner">The HWND owner.</param>
        /// <param name="nFolder">The n folder.</param>
        /// <param name="hToken">The h token.</param>
        /// <param name="dwFlags">The dw flags.</param>
        /// <param name="pszPath">The PSZ path.</param>
        /// <returns></returns>
        [DllImport("shfolder.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        [SuppressMessage("Microsoft.Usage", "CA2205:UseManagedEquivalentsOfWin32Api", Justification = "Need this to get Staging area folder.")]
        internal static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder pszPath);
    }
}
