using System.Linq;

namespace CA.Core.OS
{
    /// <summary>Facts about this computer.</summary>
    public static class SystemInformation
    {
        /// <summary>True when the computer is joined to a domain; false also when that can't be read.</summary>
        public static bool IsPartOfDomain
        {
            get
            {
                var partOfDomain = new ManagementObjectQuery<bool>("Win32_ComputerSystem", "PartOfDomain").TryGet();
                return partOfDomain != null && partOfDomain.FirstOrDefault();
            }
        }

        /// <summary>
        /// The WPF render tier of the graphics hardware (0, 1 or 2: the high word of RenderCapability.Tier);
        /// null where WPF is not loaded in the process.
        /// </summary>
        public static int? RenderCapabilityTier
        {
            get
            {
                var presentationCore = System.AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "PresentationCore");
                var tier = presentationCore?.GetType("System.Windows.Media.RenderCapability")?.GetProperty("Tier")?.GetValue(null);
                return tier == null ? (int?)null : (int)tier >> 16;
            }
        }
    }
}
