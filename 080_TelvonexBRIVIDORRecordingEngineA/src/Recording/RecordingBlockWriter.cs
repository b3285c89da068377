/*
 * Writes byte arrays into a rotating series of block files, each named by a new GUID in one
 * directory. When the current file reaches blockMaxSize bytes, a new file is started. syncRoot
 * serialises Open, Write and Close. Open must precede Write, because it creates the first stream.
 * Close flushes the current file and then deletes every block file created since Open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telvonex.Brividor.RecordingEngineAmp.Recording
{
    class RecordingBlockWriter : IDisposable
    {
        object syncRoot = new object();
        long blockMaxSize;
        Queue<FileInfo> blockFileList = new Queue<FileInfo>();
        string directoryPath;
        /// <summary>
        /// Counts the bytes in the current file and is reset whenever a new block starts.
        /// </summary>
        long currentBlockSize = 0;
        FileStream fileStream;
        bool isDisposed;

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

                // The size is checked after the write, so a block can pass the limit by up to one
                // buffer; e.g. a limit of 100 with 60-byte buffers rotates at 120 bytes.
                if (currentBlockSize >= blockMaxSize)
                {
                    blockFileList.Enqueue(CreateNewBlockFile());
                }
            }
        }

        public void Close()
        {
            lock (syncRoot)
            {
                CloseBlockFile();

                while (blockFileList.Any())
                {
                    blockFileList.Dequeue().Delete();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose managed code
                    DisposeManagedResources();
                }

                isDisposed = true;
            }
        }

        private void DisposeManagedResources()
        {
            // Only the open stream is released; any files on disk stay as they are.
            if (fileStream != null)
                fileStream.Dispose();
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
            // The previous stream is flushed and closed before the field is replaced, so no handle
            // is lost.
            CloseBlockFile();
            currentBlockSize = 0;

            var directory = new DirectoryInfo(directoryPath);
            string name = Guid.NewGuid().ToString();
            // The path is joined with a backslash, as Windows paths are.
            var file = new FileInfo($"{directory.FullName}\\{name}");

            // FileMode.Create overwrites an existing file, FileShare.None keeps other openers out,
            // and writes are buffered in 5,000,000-byte chunks.
            fileStream = new FileStream(file.FullName, FileMode.Create, FileAccess.Write, FileShare.None, Parameters.FileStreamBufferSize);
            return file;
        }
    }
}
