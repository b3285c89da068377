/*
 * Writes a byte stream into a directory as a series of block files, each named by a new GUID, and
 * starts a new file once the current one reaches blockMaxSize. Open must come before Write,
 * because Write uses the stream that Open creates. Every public call takes the same lock, so
 * writes and block rolls from different threads do not interleave. Close shuts the current stream
 * and deletes every block file this writer created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Recording
{
    class RecordingBlockWriter
    {
        private Object syncRoot = new Object();
        private Queue<FileInfo> blockFileList = new Queue<FileInfo>();

        private long blockMaxSize;
        private string directoryPath;
        private long currentBlockSize;
        private FileStream fileStream;

        public RecordingBlockWriter(string directoryPath, long blockMaxSize)
        {
            this.directoryPath = directoryPath;
            this.blockMaxSize = blockMaxSize;
        }

        public void Open()
        {
            lock (syncRoot)
            {
                blockFileList.Enqueue(CreateNewBlockFile());
            }
        }

        public void Write(byte[] buffer)
        {
            lock (syncRoot)
            {
                fileStream.Write(buffer, 0, buffer.Length);

                currentBlockSize += buffer.Length;

                // Check for full block
                if (currentBlockSize >= blockMaxSize)
                {
                    // The block that crossed the limit is closed and can exceed blockMaxSize by up
                    // to one buffer. For example, a limit of 100 and a 30-byte write at 90 leaves
                    // a 120-byte block.
                    blockFileList.Enqueue(CreateNewBlockFile());
                }
            }
        }

        public void Close()
        {
            lock (syncRoot)
            {
                CloseBlockFile();

                while (blockFileList.Count() > 0)
                {
                    blockFileList.Dequeue().Delete();
                }
            }
        }

        private void CloseBlockFile()
        {
            if (fileStream != null)
            {
                fileStream.Flush();
                fileStream.Close();
                fileStream = null;
            }
        }

        private FileInfo CreateNewBlockFile()
        {
            CloseBlockFile();

            currentBlockSize = 0;
            DirectoryInfo newDirectory = new DirectoryInfo(directoryPath);
            FileInfo file = new FileInfo(newDirectory.FullName + "\\" + Guid.NewGuid());

            fileStream = new FileStream(file.FullName, FileMode.Create, FileAccess.Write, FileShare.None, 5000000);

            return file;
        }
    }
}
