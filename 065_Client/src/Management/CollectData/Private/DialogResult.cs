using System;

using Telvonex.Core.Contracts;

using WindowsClientApi.DeviceHandling.CollectData;

namespace Client.Management.CollectData.Private
{
    /// <summary>
    /// Result parameters for for open file/folder dialog.
    /// </summary>
    internal class DialogResult
    {
        /// <summary>
        /// Creates an instance of DialogResult.
        /// </summary>
        /// <param name="folderPath">The full file path to the folder.</param>
        /// <param name="fileName">The filename including the fileEnding.</param>
        /// <param name="fileEnding">The fileEnding</param>
        /// <param name="collectPath">The collect path</param>
        /// <param name="openDirectoryAfterCompletion">Should the directory be opened after force open files was run</param>
        /// <param name="chosenCollectDataMode"></param>
        /// <exception cref="ArgumentNullException">If the any of the parameters are null.</exception>
        public DialogResult(string folderPath, string fileName, string fileEnding, string collectPath,
            bool openDirectoryAfterCompletion, CollectDataMode chosenCollectDataMode)
        {
            // All four strings are checked before any property is set, so an instance never holds
            // a null path or ending.
            Parameter.RequiresNotNull(folderPath);
            Parameter.RequiresNotNull(fileName);
            Parameter.RequiresNotNull(fileEnding);
            Parameter.RequiresNotNull(collectPath);

            FolderPath = folderPath;
            // Joined with FolderPath to form the archive path. FileEnding is not added to this
            // name; it only names the entries inside the archive.
            FileName = fileName;
            // Acted on only when the archive closes with at least one entry.
            OpenDirectoryAfterCompletion = openDirectoryAfterCompletion;
            // The mode and CollectPath are the only values sent to the devices; the rest are used
            // on the client.
            ChosenCollectDataMode = chosenCollectDataMode;
            FileEnding = fileEnding;
            CollectPath = collectPath;
        }

        /// <summary>
        /// Gets the file folder full path.
        /// </summary>
        public string FolderPath { get; }

        /// <summary>
        /// Gets the file including fileEnding.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Gets if the directory should be opened after collecting the information.
        /// </summary>
        public bool OpenDirectoryAfterCompletion { get; }

        /// <summary>
        /// Gets how the device should collect the information.
        /// </summary>
        public CollectDataMode ChosenCollectDataMode { get; }

        /// <summary>
        /// Gets the file ending
        /// </summary>
        public string FileEnding { get; }

        /// <summary>
        /// Gets the collect path
        /// </summary>
        public string CollectPath { get; }
    }
}
