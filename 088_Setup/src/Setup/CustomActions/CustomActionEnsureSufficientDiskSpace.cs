/*
 * Holds installation until the drive with the server data folder has room for all its .FDB files
 * plus a fixed 2000 MB margin. The required total is computed once, from the .FDB files directly
 * in that folder. Inside the loop only the drive's free space is read again, so freeing space and
 * choosing Retry can let the check pass. On a shortfall the user gets an error dialog with Retry
 * and Cancel, built from a localized format string taken from CustomActionData. Cancel, or no
 * answer, fails the action.
 */
using System.IO;
using System.Linq;
using System.Threading;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionEnsureSufficientDiskSpace
    {
        /// <summary>
        /// The constant serves both as the CustomActionData key of the localized message and as its
        /// name. The message is formatted with the drive root, the required MB and the available MB
        /// as arguments 0, 1 and 2.
        /// </summary>
        private const string InsufficientDiskSpaceError = nameof(InsufficientDiskSpaceError);

        private const long BufferSizeInMb = 2000;
        /// <summary>
        /// Example: 2000 × 1,048,576 gives a margin of 2,097,152,000 bytes. With .FDB files
        /// totalling 524,288,000 bytes, the requirement is 2,621,440,000 bytes, shown in the dialog
        /// as 2500 MB.
        /// </summary>
        private const long BytesPerMb = 1024 * 1024; // to convert bytes to MB

        /// <summary>
        /// OR'd into the message type; 5 is the Windows message box code for Retry and Cancel
        /// buttons.
        /// </summary>
        private const int RetryCancelButtons = 5;

        /// <summary>
        /// Checks if there is enough free space on the drive where the server folder resides.
        /// If not, it calculates the required space and prompts the user to retry.
        /// </summary>
        /// <param name="session">The installation session.</param>
        /// <returns>ActionResult indicating success or failure.</returns>
        [CustomAction]
        public static ActionResult EnsureSufficientDiskSpace(Session session)
        {
            string serverFolder = Path.Combine(session.CustomActionData["CommonAppDataCompanyFolder"], "Northwind Camera Station Server");

            // Only top-level .FDB files count and subfolders are ignored; a folder without such
            // files gives 0, which leaves just the margin.
            long totalFdbSize = Directory.GetFiles(serverFolder, "*.FDB", SearchOption.TopDirectoryOnly)
                                        .Select(filePath => new FileInfo(filePath).Length)
                                        .Sum();

            session.Log($"Combined size of all firebird database files: {totalFdbSize} bytes, which is {ByteToMb(totalFdbSize)} MB.");

            long totalBufferSize = CustomActionEnsureSufficientDiskSpace.BufferSizeInMb * CustomActionEnsureSufficientDiskSpace.BytesPerMb;
            long totalRequiredDiskSpace = totalFdbSize + totalBufferSize;

            string driveRoot = Path.GetPathRoot(serverFolder);

            while (true)
            {
                // Free space is read again on every pass, so space freed while the dialog was open
                // is seen on Retry.
                var drive = new DriveInfo(driveRoot);
                long availableFreeSpace = drive.AvailableFreeSpace;

                if (availableFreeSpace >= totalRequiredDiskSpace)
                {
                    session.Log($"Sufficient free space on drive '{driveRoot}'. Required: '{totalRequiredDiskSpace}' bytes, Available: '{availableFreeSpace}' bytes.");
                    return ActionResult.Success;
                }

                session.Log($"Insufficient free space on drive '{driveRoot}'. Required: '{totalRequiredDiskSpace}' bytes, Available: '{availableFreeSpace}' bytes.");

                string message = string.Format(Thread.CurrentThread.CurrentCulture, session.CustomActionData[InsufficientDiskSpaceError], driveRoot, ByteToMb(totalRequiredDiskSpace), ByteToMb(availableFreeSpace));

                var record = new Record
                {
                    FormatString = message
                };

                // Blocks until the user answers the dialog.
                MessageResult result = session.Message(InstallMessage.Error | (InstallMessage)RetryCancelButtons, record);

                // None is handled the same as Cancel; any other result, such as Retry, repeats the
                // check.
                if (result == MessageResult.Cancel || result == MessageResult.None)
                {
                    session.Log("User cancelled installation due to insufficient disk space.");
                    return ActionResult.Failure;
                }
                else
                {
                    session.Log("User selected Retry. Re-checking disk space...");
                }
            }
        }

        /// <summary>
        /// Integer division truncates: 1,572,864 bytes (1.5 MB) is reported as 1 MB.
        /// </summary>
        private static long ByteToMb(long bytes) => bytes / CustomActionEnsureSufficientDiskSpace.BytesPerMb;
    }
}
