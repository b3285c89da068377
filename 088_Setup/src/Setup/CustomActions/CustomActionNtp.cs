/*
 * Tunes the Windows Time service registry settings under HKEY_LOCAL_MACHINE for an install that
 * acts as an NTP client, an NTP server, or both. ConfigureNtpRegistryValues first runs
 * TrySetConfigValues on the shared Config key. It then picks the client or server helper from the
 * INSTALLERTYPE entry of the custom action data, and calls both when neither type matches. Each
 * helper opens its key with CreateSubKey and only lowers or sets values that already exist as
 * DWORDs. Each helper also turns a non-fatal exception into a logged false, so the entry point can
 * report Failure instead of throwing.
 */
using System;

using Microsoft.Win32;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionNtp
    {
        private const string ConfigPath = @"SYSTEM\CurrentControlSet\Services\W32Time\Config";
        private const string NtpServerPath = @"SYSTEM\CurrentControlSet\Services\W32Time\TimeProviders\NtpServer";
        private const string NtpClientPath = @"SYSTEM\CurrentControlSet\Services\W32Time\TimeProviders\NtpClient";

        private const string AnnounceFlagsKey = "AnnounceFlags";
        private const string UpdateIntervalKey = "UpdateInterval";
        private const string FrequencyCorrectRateKey = "FrequencyCorrectRate";
        private const string LocalClockDispersion = "LocalClockDispersion";
        private const string MinPollIntervalKey = "MinPollInterval";
        private const string MaxPollIntervalKey = "MaxPollInterval";
        private const string NtpServerEnabledKey = "Enabled";
        private const string SpecialPollIntervalKey = "SpecialPollInterval";

        [CustomAction]
        public static ActionResult ConfigureNtpRegistryValues(Session session)
        {
            session.Log("Started configuring NTP server");

            // The result of the Config step is only logged: a failure there does not stop the
            // client or server step, and the action's outcome depends only on those.
            if (TrySetConfigValues(session))
            {
                session.Log("Finished set NTP config values.");
            }

            // When a Client or Server install's helper fails, control falls out of the chain to
            // the failure log below; it does not try the combined branch.
            if (session.CustomActionData["INSTALLERTYPE"] == "Client")
            {
                // If this computer is setup as a NTP Client
                if (TrySetNtpClientValues(session))
                {
                    session.Log("Finished configuring NTP Client");
                    return ActionResult.Success;
                }
            }
            else if (session.CustomActionData["INSTALLERTYPE"] == "Server")
            {
                // If this computer is setup as a NTP Server
                if (TrySetNtpServerValues(session))
                {
                    session.Log("Finished configuring NTP Server");
                    return ActionResult.Success;
                }
            }
            // If No client or server was specified, old installer compatibility
            else if (TrySetNtpClientValues(session) && TrySetNtpServerValues(session))
            {
                session.Log("Finished configuring NTP Server and Client");
                return ActionResult.Success;
            }

            session.Log("Failed configuring NTP server");
            return ActionResult.Failure;
        }

        private static bool TrySetConfigValues(Session session)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ConfigPath))
                {
                    if (key == null)
                    {
                        session.Log("Failed to open config registry.");
                        return false;
                    }

                    // The as int? cast yields a value only for a DWORD, which the registry returns
                    // as a boxed int; a missing value, or one of another kind such as a string or
                    // QWORD, gives null and is treated as absent.
                    int? currentAnnounceFlags = key.GetValue(AnnounceFlagsKey) as int?;
                    int? currentUpdateInterval = key.GetValue(UpdateIntervalKey) as int?;
                    int? currentFrequencyCorrectRate = key.GetValue(FrequencyCorrectRateKey) as int?;
                    int? currentLocalClockDispersion = key.GetValue(LocalClockDispersion) as int?;
                    int? currentMinPollIntervalKey = key.GetValue(MinPollIntervalKey) as int?;
                    int? currentMaxPollIntervalKey = key.GetValue(MaxPollIntervalKey) as int?;

                    // Change it, only if it has been changed before
                    if (currentAnnounceFlags.HasValue)
                    {
                        key.SetValue(AnnounceFlagsKey, 5, RegistryValueKind.DWord);
                    }

                    // As the default value is 300, so if it has been changed, we need to update it
                    if (currentUpdateInterval > 100)
                    {
                        key.SetValue(UpdateIntervalKey, 100, RegistryValueKind.DWord);
                    }

                    // Quicken the time to reduce the time it takes to get a signal
                    if (currentFrequencyCorrectRate > 2)
                    {
                        key.SetValue(FrequencyCorrectRateKey, 2, RegistryValueKind.DWord);
                    }

                    // Lower to reduce the time it takes to get a signal
                    if (currentLocalClockDispersion > 2)
                    {
                        key.SetValue(LocalClockDispersion, 2, RegistryValueKind.DWord);
                    }

                    // Update often
                    if (currentMinPollIntervalKey > 6)
                    {
                        key.SetValue(MinPollIntervalKey, 6, RegistryValueKind.DWord);
                    }

                    // Update often
                    if (currentMaxPollIntervalKey > 6)
                    {
                        key.SetValue(MaxPollIntervalKey, 6, RegistryValueKind.DWord);
                    }

                    key.Close();
                }

                // Returning true means no exception occurred, even when no value was changed.
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log("Failed to set config registry values: " + ex);
                return false;
            }
        }

        private static bool TrySetNtpServerValues(Session session)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NtpServerPath))
                {
                    if (key == null)
                    {
                        session.Log("Failed to open NTP server registry.");
                        return false;
                    }

                    // Enabled is forced to 1 only when a DWORD Enabled already exists; otherwise
                    // the key is left as CreateSubKey produced it, and only a log line records
                    // that nothing was written.
                    int? currentEnabled = key.GetValue(NtpServerEnabledKey) as int?;

                    // Only change value if found
                    if (currentEnabled.HasValue)
                    {
                        key.SetValue(NtpServerEnabledKey, 1, RegistryValueKind.DWord);
                    }
                    else
                    {
                        session.Log("No value was written to Enable Ntp Server to the registry.");
                    }

                    key.Close();
                }

                // A missing Enabled value still returns true, so the caller counts the server step
                // as successful.
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log("Failed to set NTP server registry values: " + ex);
                return false;
            }
        }

        private static bool TrySetNtpClientValues(Session session)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NtpClientPath))
                {
                    if (key == null)
                    {
                        session.Log("Failed to open NTP client registry.");
                        return false;
                    }

                    // A stored SpecialPollInterval of 3600 is lowered to 64; a value of 64 or
                    // less, a missing value or a non-DWORD value all take the else branch and only
                    // log.
                    int? currentValue = key.GetValue(SpecialPollIntervalKey) as int?;

                    // Only lower the value if it is larger
                    if (currentValue > 64)
                    {
                        key.SetValue(SpecialPollIntervalKey, 64, RegistryValueKind.DWord);
                    }
                    else
                    {
                        session.Log("No value was written to NTP Client interval to the registry.");
                    }
                }

                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log("Failed to set NTP client registry values: " + ex);
                return false;
            }
        }
    }
}
