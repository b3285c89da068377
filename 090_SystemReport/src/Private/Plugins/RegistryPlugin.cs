/*
 * Dumps the product's server registry key under HKEY_LOCAL_MACHINE, with all of its values and
 * nested subkeys, into registry.txt in the report folder. The layout resembles a .reg export. The
 * registry walk runs on a thread-pool task through Task.Run. When the key cannot be opened,
 * registry_error.txt with a fixed message is written instead.
 */
namespace SystemReport.Private.Plugins
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.SystemReport;
    using Telvonex.SystemReport.Utilities;
    using Microsoft.Win32;

    [ServerInformation]
    public class RegistryPlugin : ISystemReportPlugin
    {
        private const string FileName = "registry.txt";
        private const string ErrorFileName = "registry_error.txt";
        private const string ErrorFileContents = "Failed to find registry values";

        private readonly IProductInformation productInformation;
        private readonly IFileSystemOperations fileSystemOperations;

        public RegistryPlugin(IProductInformation productInformation, IFileSystemOperations fileSystemOperations)
        {
            this.productInformation = productInformation;
            this.fileSystemOperations = fileSystemOperations;
        }

        public async Task AddToReportAsync(string destinationFolder, CancellationToken ct)
        {
            await AddRegistryValuesAsync(destinationFolder, ct);
        }

        private async Task AddRegistryValuesAsync(string destinationFolder, CancellationToken ct)
        {
            await Task.Run(() =>
            {
                // OpenSubKey returns null when the key does not exist, which selects the
                // error-file branch.
                using (var key = Registry.LocalMachine.OpenSubKey(productInformation.ServerRegistryPath))
                {
                    if (key != null)
                    {
                        var keyText = GenerateKeyText(key);
                        // Cancellation is checked only once the whole tree has been read, so a
                        // cancel during the walk stops only the file write.
                        ct.ThrowIfCancellationRequested();
                        CreateFile(destinationFolder, keyText);
                    }
                    else
                    {
                        CreateErrorFile(destinationFolder);
                    }
                }
            }, ct);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "The rule does not seem to make sense. It triggers event if the string isn't used for comparison.")]
        private static string GenerateKeyText(RegistryKey key)
        {
            // RegistryKey.ToString gives the key's full name, so each section starts with a header
            // such as "[HKEY_LOCAL_MACHINE\...]".
            var builder = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "[{0}]", key));

            foreach (var value in key.GetValueNames())
            {
                var type = key.GetValueKind(value);
                // A DWORD is written as eight hex digits, as in a .reg file; any other value as its text.
                var result = key.GetValue(value) switch
                {
                    int dword => dword.ToString("x8", CultureInfo.InvariantCulture),
                    byte[] binary => BitConverter.ToString(binary),
                    string[] lines => string.Join(",", lines),
                    var other => Convert.ToString(other, CultureInfo.InvariantCulture),
                };

                builder.Append(Environment.NewLine);

                // The kind is lowercased, so a DWORD named "Port" holding 255 is written as
                // "Port"=dword:000000ff, and binary bytes 1 and 10 are written as binary:01-0A.
                builder.Append(
                    string.Format(CultureInfo.InvariantCulture, "\"{0}\"={1}:{2}", value, type.ToString().ToLowerInvariant(), result));
                }

            // Subkeys are written depth-first after their parent's values, with a blank line
            // before each, through a recursive call on the opened subkey.
            foreach (var subKey in key.GetSubKeyNames())
            {
                builder.Append(Environment.NewLine);
                builder.Append(Environment.NewLine);
                builder.Append(GenerateKeyText(key.OpenSubKey(subKey)));
            }

            return builder.ToString();
        }
        
        private void CreateErrorFile(string destinationFolder)
        {
            var filePath = Path.Combine(destinationFolder, ErrorFileName);
            fileSystemOperations.CreateTextFile(filePath, ErrorFileContents);
        }

        private void CreateFile(string destinationFolder, string contents)
        {
            var filePath = Path.Combine(destinationFolder, FileName);
            fileSystemOperations.CreateTextFile(filePath, contents);
        }
    }
}
