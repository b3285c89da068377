/*
 * Opens an on-screen keyboard unless one is already running or a working physical keyboard is
 * found; passing force skips both checks. The keyboard is chosen as the first existing file among
 * the known system locations, falling back to the bare process name, and opened through
 * IProcessService. Both "cancelled" outcomes return true, so false is returned only when building
 * the Uri or opening it throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Telvonex.Core.Logging;
using CA.Core.Processes;

namespace Client.Common.OS.Private;

internal class VirtualKeyboardService : IVirtualKeyboardService
{
    private const string OskExecutablePath = "osk.exe";
    private const string OskProcessName = "osk";
    private const string TabTipExecutablePath = "Microsoft Shared\\Ink\\TabTip.exe";
    private const string KeyboardQuery = "Select * from Win32_Keyboard";
    private const string StatusProperty = "Status";
    private const string StatusOk = "OK";

    /// <summary>
    /// Probed in this order: osk.exe in the system folder, then in the x86 system folder, then
    /// TabTip under common program files (native, then x86). The first file that exists is used.
    /// </summary>
    private static readonly List<string> VirtualKeyboardPaths = new()
    {
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), OskExecutablePath),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), OskExecutablePath),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), TabTipExecutablePath),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), TabTipExecutablePath),
    };

    private readonly IProcessService processService;

    public VirtualKeyboardService(IProcessService processService)
    {
        this.processService = processService;
    }
    public bool TryShowVirtualKeyboard(bool force)
    {
        if (!force)
        {
            // Only processes named osk are counted, so a running TabTip does not make this return
            // true.
            if (IsVirtualKeyboardVisible())
            {
                Log.Debug("Virtual keyboard already open, cancelling.");
                return true;
            }

            if (DetectKeyboard())
            {
                Log.Debug("Physical keyboard detected, cancelling.");
                return true;
            }
        }

        var path = VirtualKeyboardPaths.FirstOrDefault(System.IO.File.Exists) ?? OskProcessName;
        try
        {
            // Only an exception leads to false; the value returned by TryOpen is not inspected,
            // and success is logged either way.
            processService.TryOpen(new Uri(path));
            Log.Debug("Launched virtual keyboard");
            return true;
        }
        catch (Exception ex)
        {
            Log.Warn($"Failed to launch virtual keyboard ({path})\n({ex})");
            return false;
        }
    }

    private static bool IsVirtualKeyboardVisible()
    {
        return Process.GetProcessesByName(OskProcessName).Length != 0;
    }

    /// <summary>
    /// Queries WMI Win32_Keyboard and returns true at the first device whose Status equals OK
    /// ignoring case; devices with a null or different status are skipped. No devices, or none
    /// reporting OK, gives false.
    /// </summary>
    private static bool DetectKeyboard()
    {
        try
        {
            foreach (var device in new System.Management.ManagementObjectSearcher(KeyboardQuery).Get())
            {
                var status = device.GetPropertyValue(StatusProperty);
                if (status != null)
                {
                    var state = status.ToString();
                    if (state.Equals(StatusOk, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // A failed probe counts as a keyboard being present, so without force no virtual
            // keyboard is opened.
            Log.Warn($"Failed to probe system for keyboard devices, assuming one exists\n{e}");
            return true;
        }

        return false;
    }
}
