/*
 * Carries the downloaded installer's path and any download error. ClientSwitcher treats a non-null
 * Exception as a failed download.
 */
using System;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    public class DownloadClientResult
    {
        public DownloadClientResult(string setupPath)
        {
            SetupPath = setupPath;
        }

        public string SetupPath { get; }
        public Exception? Exception { get; set; }
    }
}
