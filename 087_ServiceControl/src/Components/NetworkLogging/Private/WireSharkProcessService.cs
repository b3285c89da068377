/*
 * Finds the dumpcap capture executable under Program Files, checking the native folder before the
 * x86 folder. It builds dumpcap's command line and creates an unstarted process wrapper for it.
 * Starting the process is left to the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using CA.Core.Processes;

using static Telvonex.Core.Text.Txt;

#nullable enable
namespace ServiceControl.Components.NetworkLogging.Private
{
    internal class WireSharkProcessService : IWiresharkProcessService
    {
        /// <summary> Path to the Wireshark capture executable </summary>
        private static readonly string ProgramPath = $"{Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)}\\wireshark\\dumpcap.exe";
        /// <summary>
        /// This is the fallback location, checked only when the native Program Files path has no
        /// executable.
        /// </summary>
        private static readonly string ProgramX86Path = $"{Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)}\\wireshark\\dumpcap.exe";

        public bool IsWireSharkInstalled()
        {
            return TryFindWiresharkFileInfo(out _);
        }

        public string GetWiresharkStartArguments(string outputFilePath)
        {
            // Only Ethernet interfaces that are currently up are captured. For example, two such
            // adapters named A and B give -w "out.pcap" -i "A" -i "B". When none qualify, only the
            // -w option remains.
            var interfaces = string.Concat(NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                            && i.OperationalStatus == OperationalStatus.Up)
                .Select(i => i.Name)
                .Select(name => I($" -i \"{name}\"")));

            return I($"-w \"{outputFilePath}\"{interfaces}");
        }

        public bool TryCreateWiresharkProcess(string arguments, out IProcessWrapper result)
        {
            // On failure result stays null, despite the non-nullable out type.
            result = null;

            if (!TryFindWiresharkFileInfo(out var wiresharkFile))
            {
                return false;
            }

            // The executable runs without a console window and without the shell, with its
            // standard output redirected.
            var procStartInfo = new System.Diagnostics.ProcessStartInfo(wiresharkFile.FullName, arguments)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };

            result = new ProcessWrapper { StartInfo = procStartInfo };

            return true;
        }

        private static bool TryFindWiresharkFileInfo(out FileInfo fileInfo)
        {
            fileInfo = null;

            // The native Program Files path wins when dumpcap exists in both locations.
            if (File.Exists(ProgramPath))
            {
                fileInfo = new FileInfo(ProgramPath);
                return true;
            }

            if (File.Exists(ProgramX86Path))
            {
                fileInfo = new FileInfo(ProgramX86Path);
                return true;
            }

            return false;
        }
    }
}
