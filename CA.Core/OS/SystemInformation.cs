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
    }
}
