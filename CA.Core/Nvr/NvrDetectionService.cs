using System;
using System.Linq;
using System.Management;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CA.Core.Nvr
{
    /// <summary>
    /// Reads the computer's maker, model and serial number once (WMI). A computer whose maker is Telvonex is one of
    /// its recorders; it is named by its model. Where WMI can't be read, the computer is no recorder.
    /// </summary>
    [SingleInstance]
    public class NvrDetectionService : INvrDetectionService
    {
        private const string Maker = "Telvonex";

        private readonly Lazy<(string Manufacturer, string Model, string Serial)> system = new Lazy<(string, string, string)>(ReadSystem);

        public bool IsNvr => IsTelvonexNvr;

        public bool IsTelvonexNvr => system.Value.Manufacturer?.IndexOf(Maker, StringComparison.OrdinalIgnoreCase) >= 0;

        public string Name => IsTelvonexNvr ? system.Value.Model : null;

        public string Model => system.Value.Model;

        public string Serial => system.Value.Serial;

        private static (string, string, string) ReadSystem()
        {
            try
            {
                using (var computers = new ManagementObjectSearcher("SELECT Manufacturer, Model FROM Win32_ComputerSystem"))
                using (var bioses = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BIOS"))
                {
                    var computer = computers.Get().Cast<ManagementBaseObject>().FirstOrDefault();
                    var bios = bioses.Get().Cast<ManagementBaseObject>().FirstOrDefault();
                    return (computer?["Manufacturer"] as string, computer?["Model"] as string, bios?["SerialNumber"] as string);
                }
            }
            catch (Exception exception) when (!(exception is OutOfMemoryException))
            {
                Log.Warn("Could not read the computer system information: {0}", exception.Message);
                return (null, null, null);
            }
        }
    }
}
