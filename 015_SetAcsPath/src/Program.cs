/*
 * Creates the directory named by the single command-line argument, or resets an existing one's
 * access list, so only the built-in Administrators group has access.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SetAcsPath
{
    internal class Program
    {
        public static void Main(string[] args)
        {
            // Zero or several arguments print an error and leave the file system untouched.
            if (args == null || args.Length != 1)
            {
                Console.Error.WriteLine("Command has to have exactly one argument!");
                return;
            }

            // Strips leading and trailing double or single quotes, e.g. "'C:\data'" becomes
            // C:\data.
            string path = args[0].Trim(new[]{'\"', '\''});
            CreateOrUpdateDirectoryWithAdminSecurity(path);
        }

        private static void CreateOrUpdateDirectoryWithAdminSecurity(string path)
        {
            var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

            var directorySecurity = new DirectorySecurity();
            // Blocks inheritance and drops inherited rules, leaving the Administrators rule below
            // as the only entry.
            directorySecurity.SetAccessRuleProtection(true, false);

            // Both inheritance flags extend full control to subfolders and files created beneath.
            var adminAccessRule = new FileSystemAccessRule(adminSid, FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None, AccessControlType.Allow);
            directorySecurity.AddAccessRule(adminAccessRule);

            // Existing directories get the new security applied; missing ones are created with it.
            if (DirectoryExists(path))
            {
                Directory.SetAccessControl(path, directorySecurity);
            }
            else
            {
                Directory.CreateDirectory(path, directorySecurity);
            }
        }

        private static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }
    }
}
