/*
 * Reads and writes typed values under a per-product key in the current user's registry hive. The
 * key path comes from the entry assembly's product name. Errors are logged as warnings and
 * reported as false rather than thrown.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using CA.Core.FileSystem;
using Microsoft.Win32;
using System.Globalization;

namespace Client.Common.ClientRegistry
{
    public class ClientRegistryAccessor : IClientRegistryAccessor
    {
        private readonly string root;

        private const string RootKey = @"HKEY_CURRENT_USER\SOFTWARE\Telvonex Communications\";

        public ClientRegistryAccessor(IFileVersionUtilities fileVersionUtilities)
        {
            var assemblyInfo = fileVersionUtilities.GetInfoForEntryAssembly();
            root = Txt.I($"{RootKey}{assemblyInfo.ProductName} Client");
        }

        public bool TryGet<T>(string key, out T? value, T? defaultValue = default)
        {
            value = defaultValue;
            try
            {
                // Registry.GetValue returns null when the key is absent, which yields true with
                // the default. A stored string "1" read as int becomes 1 with invariant culture; a
                // failed conversion returns false while value keeps the default.
                var result = Registry.GetValue(root, key, defaultValue);

                if (result is null)
                {
                    return true;
                }

                value = (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn(ex);
            }
            return false;
        }

        public bool TrySet<T>(string key, T? value)
        {
            try
            {
                Registry.SetValue(root, key, value!);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn(ex);
            }
            return false;
        }
    }
}
