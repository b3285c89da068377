/*
 * Saves an image of a WPF visual as a JPEG in the configured snapshot folder, writes an audit log
 * entry, and can then confirm the save to the user or open the folder. TakeSnapshot builds the
 * file path from the item name and time, gets a bitmap from the injected WPF snapshot service,
 * encodes and writes it, and posts the audit entry. Two settings then decide whether a
 * confirmation box appears and whether the folder may be opened. Exceptions from the capture, save
 * or audit steps are caught and shown as message boxes through the view service instead of
 * reaching the caller.
 */
namespace Client.Common.Snapshots.Private
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using CA.Core.IO;

    using CA.Core.Properties;
    using Client.Properties;

    using WindowsClientApi.Common.LogHandling.Dtos;

    using AuditLogService = Client.Common.AuditLogging.IAuditLogService;

    /// <summary>
    /// Holds only readonly injected services and no mutable state, so each TakeSnapshot call is
    /// independent of earlier ones.
    /// </summary>
    [SingleInstance]
    public class SnapshotService : ISnapshotService
    {
        #region Fields

        private readonly IWpfSnapshotService wpfSnapshotService;
        private readonly AuditLogService auditLogService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IViewService viewService;

        #endregion

        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="SnapshotService" /> class.</summary>
        /// <param name="wpfSnapshotService">The WPF snapshot service used to take the screenshot</param>
        /// <param name="auditLogService">The audit log service.</param>
        /// <param name="serverSelectionService">The server selection service.</param>
        /// <param name="viewService">The view service.</param>
        public SnapshotService(
            IWpfSnapshotService wpfSnapshotService, 
            AuditLogService auditLogService, 
            IServerSelectionService serverSelectionService, 
            IViewService viewService)
        {
            this.wpfSnapshotService = wpfSnapshotService;
            this.auditLogService = auditLogService;
            this.serverSelectionService = serverSelectionService;
            this.viewService = viewService;
        }

        #endregion

        #region Public methods and operators

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catches general exception here since the application otherwise would crash")]
        public void TakeSnapshot(
            Window owner, 
            string name, 
            DateTime dateTime, 
            Visual snapshotElement, 
            Size renderSize, 
            Size dpiSize, 
            bool openFolder)
        {
            Parameter.RequiresNotNull(owner);

            // The path is built before the try block, so exceptions here or from the owner check
            // reach the caller instead of being shown as messages.
            string destinationFilePath = CreateSnapShotFilePath(name, dateTime);

            Log.Info("Snapshot path = " + destinationFilePath);

            try
            {
                BitmapSource bitmap = this.wpfSnapshotService.GetSnapshot(snapshotElement, renderSize, dpiSize);

                SaveBitmap(destinationFilePath, bitmap);

                Log.Info("Snapshot taken");

                // Runs only after SaveBitmap returns, so a failed capture or write posts no audit
                // entry; if the audit post itself throws, the warning box appears even though the
                // file was written.
                this.AuditLogSnapshotTaken(name, dateTime);

                // The confirmation is shown only when the file is actually present on disk after
                // saving.
                if (Settings.Default.ShowConfirmMessageSnapshot && File.Exists(destinationFilePath))
                {
                    this.ShowConfirmMessage(owner, destinationFilePath);
                }

                // Both the ShowSnapshotFolder setting and the openFolder argument must be true for
                // the folder to open; when the setting is off, the argument is ignored.
                if (!Settings.Default.ShowSnapshotFolder)
                {
                    return;
                }

                if (openFolder)
                {
                    OpenSnapshotFolder(owner, destinationFilePath);
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // This catch must come before the general Exception catch, which would otherwise
                // take access errors too; this message names the path that could not be written.
                ShowErrorMessage(owner, e, destinationFilePath);
            }
            catch (Exception e)
            {
                ShowWarningMessage(owner, e);
            }
        }

        #endregion

        #region Methods

        private static void OpenSnapshotFolder(Window owner, string destinationFilePath)
        {
            // Opens the folder that contains the new file, not the file itself.
            CA.Core.OS.Shell.Start(
                Path.GetDirectoryName(destinationFilePath), 
                owner, 
                Resources.OpenSnapshotFolderWindow_Error_Message, 
                Resources.OpenSnapshotFolderWindow_Title);

            // A minimized owner is restored before Activate so that it comes back in its normal
            // state.
            if (owner.WindowState == WindowState.Minimized)
            {
                owner.WindowState = WindowState.Normal;
            }

            // Giving focus to the window we click the StreamSnapshot button on
            owner.Activate();
        }

        
        /// <summary>Creates the file path of the new screenshot file with date and time</summary>
        /// <param name="name">Name of the snapped item</param>
        /// <param name="dateTime">Date and time for the snapshot</param>
        /// <returns>The new screenshot file path</returns>
        private static string CreateSnapShotFilePath(string name, DateTime dateTime)
        {
            string safeName = PathUtilities.GetSafeFileName(name);
            string safeDateTime = PathUtilities.GetSafeDateTimeString(dateTime);
            // The result has the form "<safe name>_<safe date-time>.jpg", so two snapshots of the
            // same name at the same formatted time get the same path.
            string filename = safeName + "_" + safeDateTime + ".jpg";
            return Path.Combine(Settings.Default.SnapshotPath, filename);
        }

        private static void SaveBitmap(string filePath, BitmapSource bitmapToSave)
        {
            // start save
            var encoder = new JpegBitmapEncoder { Frames = { BitmapFrame.Create(bitmapToSave) } };

            // The using block disposes the stream even when encoding throws, so the exception
            // reaches TakeSnapshot's catch with the file handle already released.
            using (FileStream file = File.OpenWrite(filePath))
            {
                encoder.Save(file);
            }
        }

        private void AuditLogSnapshotTaken(string name, DateTime dateTime)
        {
            // The entry's own timestamp is the posting time in UTC, while the object id carries
            // the snapshot time converted to UTC and formatted with the invariant culture, so the
            // string does not depend on the user's locale.
            this.auditLogService.PostAuditLog(
                this.serverSelectionService.SelectedServerId,
                DateTime.UtcNow,
                null,
                LogType.Log205_SavedScreenShot,
                LogKey.ShortName,
                name,
                LogKey.ObjectId,
                dateTime.ToUniversalTime().ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private void ShowConfirmMessage(Window owner, string destinationFilePath)
        {
            this.viewService.ShowMessageBox(
                owner,
                Resources.Snapshot_Path.FormatUI(destinationFilePath),
                Resources.OpenSnapshotFolderWindow_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        private void ShowErrorMessage(Window owner, UnauthorizedAccessException e, string destinationFilePath)
        {
            // Only the exception message is logged, not its type or stack trace.
            Log.Info("TakeSnapshot failed: " + e.Message);

            this.viewService.ShowMessageBox(
                owner, 
                Resources.Snapshot_Permission_Error.FormatUI(destinationFilePath), 
                Resources.OpenSnapshotFolderWindow_Title, 
                MessageBoxButton.OK, 
                MessageBoxImage.Exclamation);
        }

        private void ShowWarningMessage(Window owner, Exception e)
        {
            Log.Info("TakeSnapshot failed: " + e.Message);

            // Unlike the access-denied message, this one uses a fixed text and does not include
            // the destination path.
            this.viewService.ShowMessageBox(
                owner, 
                Resources.Snapshot_Destination_Error, 
                Resources.OpenSnapshotFolderWindow_Title, 
                MessageBoxButton.OK, 
                MessageBoxImage.Exclamation);
        }

        #endregion
    }
}
