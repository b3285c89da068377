using System.Collections.Generic;
using System.Management;
using System.Runtime.Versioning;
using Telvonex.Core;
using Telvonex.Core.Extensions;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

/// <summary>
/// Executes a WMI query and returns every matching result as a flat name/value map per
/// result object. Exists as a seam between <see cref="UsbBridge"/>'s Win32 device lookup
/// and the <see cref="ManagementObjectSearcher"/> WMI API, so that lookup's filtering rule
/// can be exercised without a live system CIM repository.
/// </summary>
public interface IWmiSearcher
{
    /// <summary>
    /// Runs <paramref name="queryString"/> as a <c>SELECT *</c>/<c>SELECT TOP 1 *</c> query.
    /// A result object that cannot be read as properties at all (<see cref="ManagementObject"/>
    /// throwing, e.g. for a class that conceptually exists but has a broken instance) is skipped
    /// rather than aborting the enumeration — losing one such result must not lose the rest.
    /// The whole enumeration runs inside a single COM / WMI apartment
    /// (<see cref="Win32ComPortIterator.IterateComPorts"/>), so values stay usable after their
    /// originating result object has been disposed.
    /// </summary>
    /// <param name="queryString">The WMI query to run.</param>
    /// <returns>
    /// One map per successfully read result object, keyed by property name (properties whose
    /// name is not a plain CIM identifier are skipped). <see cref="IEnumerable{T}"/> so an
    /// implementation is free to stream results lazily; <see cref="UsbBridge"/>'s implementation
    /// is materialized because its consumer has to drive everything into an in-memory list anyway.
    /// </returns>
    IEnumerable<IReadOnlyDictionary<string, string>> FindAll(string queryString);
}

/// <summary>
/// Well-known <c>Win32_SerialPort</c> / generic CIM property names referenced by the COM
/// port lookup.
/// </summary>
public static class WmiPropertyNames
{
    /// <summary>
    /// These constants must match the WMI property names exactly, because they are used as keys in
    /// the FindAll maps.
    /// </summary>
    public const string Description = "Description";
    public const string DeviceId = "DeviceID";
    public const string Name = "Name";
    public const string PnpDeviceId = "PNPDeviceID";
}
