/*
 * Declares a COM interface, bound by its GUID and based on IUnknown, for getting a recorder drive
 * letter, checking for a recordable drive and burning to disc.
 */
using System;
using System.Runtime.InteropServices;



namespace Client.Recording.WorkspaceRecordings.Export.Private
{
    [ComImport]
    [Guid("3d73a659-e5d0-4d42-afc0-5121ba425c8d")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface ICDBurn
    {
        uint GetRecorderDriveLetter([MarshalAs(UnmanagedType.LPWStr)] string pszDrive, uint cch);

        void Burn(IntPtr hWnd);

        int HasRecordableDrive(ref int iHasRecorder);
    }
}
