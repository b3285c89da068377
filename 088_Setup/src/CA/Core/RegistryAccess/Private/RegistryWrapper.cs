/*
 * Opens, creates and secures registry keys under a given hive and view, and returns them as
 * IRegistryKeyWrapper objects. The protected-key path creates the key writable and first repairs a
 * non-canonical access list in memory. It then cuts the key off from inherited permissions and
 * grants full control to creator owner, local system and administrators, writing the security back
 * after each grant. Canonicalization rebuilds the DACL from its SDDL form and replaces it only
 * when every entry was carried over.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using Telvonex.Core.Logging;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using CA.Core.Telemetering;

namespace CA.Core.RegistryAccess.Private
{
    internal sealed class RegistryWrapper : IRegistryWrapper
    {
        public IRegistryKeyWrapper OpenRegistryKey(RegistryHive registryHive, RegistryView registryView, string keyName, bool writable = false)
        {
            using (var baseRegistryKey = RegistryKey.OpenBaseKey(registryHive, registryView))
            {
                // OpenSubKey returns null for a missing key, and that null is passed on to the
                // caller instead of being wrapped.
                var registryKey = baseRegistryKey.OpenSubKey(keyName, writable);
                return registryKey != null ? new RegistryKeyWrapper(registryKey) : null;
            }
        }

        public IRegistryKeyWrapper CreateRegistryKey(RegistryHive registryHive, RegistryView registryView, string keyName)
        {
            return new RegistryKeyWrapper(RegistryKey.OpenBaseKey(registryHive, registryView).CreateSubKey(keyName));
        }

        public IRegistryKeyWrapper CreateProtectedRegistryKey(RegistryHive registryHive, RegistryView registryView, string keyName)
        {
            var result = RegistryKey.OpenBaseKey(registryHive, registryView).CreateSubKey(keyName, true);
            Log.Debug($"SubKey `{result.Name}` created");
            var aclProtected = result.GetAccessControl();
            // Canonicalizing before any rule is added keeps AddAccessRule from inserting into a
            // list whose order is already out of canonical form; the repair changes only the
            // in-memory security object until SetPermissions writes it.
            if (!aclProtected.AreAccessRulesCanonical)
            {
                Log.Warn($"Access rules are not in canonical form. Attempting to canonicalize the rules...");
                CanonicalizeDiscretionaryAccessControlList(aclProtected);
                Telemetry.Event(TelemetryCategory.Registry, "FixBrokenOnDalvorixDuringUpgradeInvalidAcl");
            }
            Log.Debug("Clearing inheritance");
            // Protection blocks rules inherited from the parent key, and preserveInheritance false
            // drops the copies of those rules, so only explicit entries and the three grants below
            // remain.
            aclProtected.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);
            Log.Debug("Setting permissions");
            SetPermissions(result, aclProtected);
            return new RegistryKeyWrapper(result);
        }

        private static void SetPermissions(RegistryKey result, RegistrySecurity registrySecurity)
        {
            var creatorOwner = new SecurityIdentifier(WellKnownSidType.CreatorOwnerSid, null);
            var administrators = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            var localSystem = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            var rights = RegistryRights.FullControl;
            SetAccessRightsForGroup(result, registrySecurity, creatorOwner, rights);
            SetAccessRightsForGroup(result, registrySecurity, localSystem, rights);
            SetAccessRightsForGroup(result, registrySecurity, administrators, rights);
        }

        private static void SetAccessRightsForGroup(RegistryKey key, RegistrySecurity registrySecurity, IdentityReference group,
            RegistryRights rights)
        {
            Log.Debug($"Setting access rights for group {group.Value}...");
            var rule = new RegistryAccessRule(
                group,
                rights,
                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                PropagationFlags.None,
                AccessControlType.Allow);
            registrySecurity.AddAccessRule(rule);
            // Writes the whole accumulated security object to the key, so each call also persists
            // the rules added by earlier calls.
            key.SetAccessControl(registrySecurity);
            Log.Debug($"Access rights set for group {group.Value}");
        }

        // This method makes sure that all Deny rules are placed before the allow rules ( as in the file system) so that 
        // the rule that is about to be inserted doesn't cause inconsistencies
        // check the MSDN for the canonicalize for more insights
        private static void CanonicalizeDiscretionaryAccessControlList(RegistrySecurity objectSecurity)
        {
            // Works on a round trip of only the access section in SDDL form, so owner, group and
            // audit data are neither read nor rewritten.
            var sd = new RawSecurityDescriptor(objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));
            var denyRightsForObjects = new List<CommonAce>();
            var allowRightsForObjects = new List<CommonAce>();
            var denyRightsForContainers = new List<CommonAce>();
            var allowRightsForContainers = new List<CommonAce>();
            var inheritedRights = new List<CommonAce>();

            if (sd.DiscretionaryAcl == null)
            {
                Log.Error("The Discretionary Acl is null ");
                return;
            }
            try
            {
                // Each ACE is cast to CommonAce; an entry of another type throws into the catch
                // below, which leaves the security object unchanged.
                foreach (CommonAce elrule in sd.DiscretionaryAcl)
                {
                    if ((elrule.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                    {
                        inheritedRights.Add(elrule);
                    }
                    else
                    {
                        // ACE types outside these four cases go into no list, so they are not
                        // copied and the count check below rejects the rebuild.
                        switch (elrule.AceType)
                        {
                            case AceType.AccessAllowed:
                                allowRightsForContainers.Add(elrule);
                                break;
                            case AceType.AccessAllowedObject:
                                allowRightsForObjects.Add(elrule);
                                break;
                            case AceType.AccessDenied:
                                denyRightsForObjects.Add(elrule);
                                break;
                            case AceType.AccessDeniedObject:
                                denyRightsForContainers.Add(elrule);
                                break;
                        }
                    }
                }
                // The new list is filled in this order: AccessDenied, AccessDeniedObject,
                // AccessAllowed, AccessAllowedObject, then all inherited entries, each group
                // keeping its original relative order. For example, allow A, inherited I, deny D
                // becomes D, A, I.
                int aceIndex = 0;
                var newDacl = new RawAcl(sd.DiscretionaryAcl.Revision, sd.DiscretionaryAcl.Count);
                denyRightsForObjects.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                denyRightsForContainers.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                allowRightsForContainers.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                allowRightsForObjects.ForEach(x => newDacl.InsertAce(aceIndex++, x));
                inheritedRights.ForEach(x => newDacl.InsertAce(aceIndex++, x));

                // A lower count means some explicit entry was skipped; the original DACL is then
                // kept and only an error is logged.
                if (aceIndex != sd.DiscretionaryAcl.Count)
                {
                    Log.Error("The DACL cannot be canonicalized since it would potentially result in a loss of information");
                }
                else
                {
                    sd.DiscretionaryAcl = newDacl;
                    // Only the in-memory RegistrySecurity is updated here; the key itself is
                    // written later by SetAccessControl.
                    objectSecurity.SetSecurityDescriptorSddlForm(sd.GetSddlForm(AccessControlSections.Access));
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error($"Error while trying to canonicalize the Dacl. {e}");
            }
        }
    }
}
