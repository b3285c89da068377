/*
 * Part of RecordingStorage that creates a "BRIVIDOR" subdirectory under the storage path, deletes
 * the files it already holds, and removes the directory again on dispose; failures while cleaning
 * or removing are logged rather than thrown.
 */
using System;
using System.IO;
using Telvonex.Core.Logging;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Storage
{
    partial class RecordingStorage
    {
        internal DirectoryInfo RecordingDirectory { get; private set;} 

        void CreateRecordingDirectory()
        {
            // CreateDirectory also returns the existing directory when it is already there, which
            // is why its old files are deleted next.
            RecordingDirectory = Directory.CreateDirectory(path + "\\BRIVIDOR");

            try
            {
                foreach (FileInfo file in RecordingDirectory.GetFiles()) 
                {
                    // Clean recording directory
                    file.Delete();
                }
            }
            catch (Exception e)
            {
                // Only a warning, so the constructor still marks the storage initialized even if
                // old files remain.
                Log.Warn("Failed to clear recording directory: " + e.Message);
            }
        }

        void DeleteRecordingDirectory()
        {
            if (RecordingDirectory != null)
            {
                try
                {
                    // Delete without the recursive flag fails when the directory still contains
                    // files; that failure is only logged.
                    RecordingDirectory.Delete();
                }
                catch (Exception e)
                {
                    Log.Warn("Could not remove recording directory: " + e.Message);
                }
            }
        }
    }
}
