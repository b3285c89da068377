/*
 * Writes an HTML configuration sheet to the path named by an environment variable. The sheet has
 * four sections: cameras, group license plate lists, per-camera lists for cameras without a group,
 * and database storage size. GenerateHtmlAsync opens a DI scope, assigns the ACS IP address before
 * resolving any service, fetches the devices once and passes them to both camera tables, then
 * joins the section fragments inside nested div elements. Each helper returns a standalone
 * fragment and holds no state. The result is the exit code: 1 when the path variable is unset, 0
 * after the file is written.
 */
using System.IO;
using System;
using System.Net;
using System.Collections.Immutable;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Vehicle.Data.Group;
using Telvonex.Vehicle.Data.LicensePlate;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.LicensePlate.Model;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;

public static class GenerateConfigurationSheetHtml
{
    /// <summary>
    /// Only a null path returns 1. An empty one reaches File.CreateText, which throws
    /// ArgumentException. The scope is disposed asynchronously on return, after the writer.
    /// </summary>
    public static async Task<int> GenerateHtmlAsync(IHost host, CancellationToken ct)
    {
        await using var scope = host.Services.CreateAsyncScope();
        var serviceProvider = scope.ServiceProvider;
        await AcsScriptsHelper.AssignAcsIpAddressAsync(serviceProvider, ct);
        var licensePlateDeviceService = serviceProvider.GetRequiredService<ILicensePlateDeviceService>();
        var groupService = serviceProvider.GetRequiredService<IGroupService>();
        var licensePlateListService = serviceProvider.GetRequiredService<ILicensePlateListService>();

        var filePath = Environment.GetEnvironmentVariable(StringConstants.ConfigSheetFilePathEnvironmentVariable);
        if (filePath == null)
        {
            return 1;
        }

        // The devices are fetched once and reused by the camera table and the per-camera list
        // table, so both sections show the same snapshot.
        var devices = await licensePlateDeviceService.GetAllLicensePlateDevicesAsync(ct);

        var stringBuilder = new StringBuilder();
        stringBuilder.Append($"<div>");
        stringBuilder.Append($"  <div>");
        stringBuilder.Append(CreateAcapTableAsync(devices));
        stringBuilder.Append($"  </div>");
        stringBuilder.Append($"  <div>");
        stringBuilder.Append(await CreateGroupListTableAsync(groupService, ct));
        stringBuilder.Append($"  </div>");
        stringBuilder.Append($"  <div>");
        stringBuilder.Append(await CreateCameraListTableAsync(devices, licensePlateListService, ct));
        stringBuilder.Append($"  </div>");
        stringBuilder.Append($"  <div>");
        stringBuilder.Append(CreateStorageTable());
        stringBuilder.Append($"  </div>");
        stringBuilder.Append($"</div>");

        // CreateText overwrites any existing file, and the writer is flushed and closed when it is
        // disposed at method end.
        await using StreamWriter sw = File.CreateText(filePath);
        await sw.WriteAsync(stringBuilder.ToString());

        // Success sets the process exit code to 0 and returns that same value.
        Environment.ExitCode = 0;
        return Environment.ExitCode;
    }

    /// <summary>
    /// Camera and group names are HTML encoded; the other values are inserted as they are.
    /// </summary>
    private static string CreateAcapTableAsync(IImmutableList<LicensePlateDeviceInformation> devices)
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append($"    <h2>Cameras</h2>");
        stringBuilder.Append($"    <table><tbody>");
        stringBuilder.Append($"      <tr>");
        stringBuilder.Append($"        <th align=\"left\">Camera Name</th>");
        stringBuilder.Append($"        <th align=\"left\">Device Id</th>");
        stringBuilder.Append($"        <th align=\"left\">MAC address</th>");
        stringBuilder.Append($"        <th align=\"left\">ACAP Version</th>");
        stringBuilder.Append($"        <th align=\"left\">ACAP Status</th>");
        stringBuilder.Append($"        <th align=\"left\">Group</th>");
        stringBuilder.Append($"      </tr>");
        foreach (var device in devices)
        {
            stringBuilder.Append($"      <tr>");
            stringBuilder.Append($"        <td>{WebUtility.HtmlEncode(device.DeviceName)}</td>");
            // Keeps only the part before the first underscore. For example, an id of ABC123_1
            // shows as ABC123, and an id with no underscore shows whole.
            stringBuilder.Append($"        <td>{device.DeviceId.Split("_")[0]}</td>");
            stringBuilder.Append($"        <td>{device.MacAddress}</td>");
            stringBuilder.Append($"        <td>{device.AcapVersion}</td>");
            stringBuilder.Append($"        <td>{device.AcapStatus}</td>");
            stringBuilder.Append($"        <td>{WebUtility.HtmlEncode(device.GroupName)}</td>");
            stringBuilder.Append($"      </tr>");
        }
        stringBuilder.Append($"    </tbody></table>");

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes three rows per group, for the allow, block and custom lists. Only the first row
    /// carries the encoded group name, and each count is the number of entries in that list on the
    /// group.
    /// </summary>
    private static async Task<string> CreateGroupListTableAsync(IGroupService groupService, CancellationToken ct)
    {
        var stringBuilder = new StringBuilder();
        var groups = await groupService.GetGroupsAsync(ct);
        stringBuilder.Append($"    <h2>License plate lists</h2>");
        stringBuilder.Append($"    <table><tbody>");
        stringBuilder.Append($"      <tr>");
        stringBuilder.Append($"        <th align=\"left\">Groups</th>");
        stringBuilder.Append($"        <th align=\"left\"> List name</th>");
        stringBuilder.Append($"        <th align=\"left\">Total entries</th>");
        stringBuilder.Append($"      </tr>");
        foreach (var group in groups)
        {
            stringBuilder.Append($"      <tr>");
            stringBuilder.Append($"        <td>{WebUtility.HtmlEncode(group.Name)}</td>");
            stringBuilder.Append($"        <td>{group.AllowListName}</td>");
            stringBuilder.Append($"        <td>{group.AllowList.Count.ToString()}</td>");
            stringBuilder.Append($"      </tr>");
            stringBuilder.Append($"      <tr>");
            stringBuilder.Append($"        <td></td>");
            stringBuilder.Append($"        <td>{group.BlockListName}</td>");
            stringBuilder.Append($"        <td>{group.BlockList.Count.ToString()}</td>");
            stringBuilder.Append($"      </tr>");
            stringBuilder.Append($"      <tr>");
            stringBuilder.Append($"        <td></td>");
            stringBuilder.Append($"        <td>{group.CustomListName}</td>");
            stringBuilder.Append($"        <td>{group.CustomList.Count.ToString()}</td>");
            stringBuilder.Append($"      </tr>");
        }
        stringBuilder.Append($"    </tbody></table>");

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Only cameras whose GroupName is null are listed, each with three rows laid out like the
    /// group table. List names come from a per-device query, while the totals come from the device
    /// record. A device whose list names come back null gets no rows, and the table heading is left
    /// empty.
    /// </summary>
    private static async Task<string> CreateCameraListTableAsync(IImmutableList<LicensePlateDeviceInformation> devices, ILicensePlateListService licensePlateListService, CancellationToken ct)
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append($"    <h2></h2>");
        stringBuilder.Append($"    <table><tbody>");
        stringBuilder.Append($"      <tr>");
        stringBuilder.Append($"        <th align=\"left\">Cameras</th>");
        stringBuilder.Append($"        <th align=\"left\"> List name</th>");
        stringBuilder.Append($"        <th align=\"left\">Total entries</th>");
        stringBuilder.Append($"      </tr>");
        foreach (var device in devices)
        {
            if (device.GroupName == null)
            {
                // Makes one awaited call per device without a group, one after another.
                var lists = await licensePlateListService.GetLicensePlateListNamesFromDeviceAsync(device.DeviceId, ct);
                if (lists != null)
                {
                    stringBuilder.Append($"      <tr>");
                    stringBuilder.Append($"        <td>{WebUtility.HtmlEncode(device.DeviceName)}</td>");
                    stringBuilder.Append($"        <td>{lists.AllowListName}</td>");
                    stringBuilder.Append($"        <td>{device.TotalAllowList}</td>");
                    stringBuilder.Append($"      </tr>");
                    stringBuilder.Append($"      <tr>");
                    stringBuilder.Append($"        <td></td>");
                    stringBuilder.Append($"        <td>{lists.BlockListName}</td>");
                    stringBuilder.Append($"        <td>{device.TotalBlockList}</td>");
                    stringBuilder.Append($"      </tr>");
                    stringBuilder.Append($"      <tr>");
                    stringBuilder.Append($"        <td></td>");
                    stringBuilder.Append($"        <td>{lists.CustomListName}</td>");
                    stringBuilder.Append($"        <td>{device.TotalCustomList}</td>");
                    stringBuilder.Append($"      </tr>");
                }
            }
        }
        stringBuilder.Append($"    </tbody></table>");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// FileInfo.Length throws FileNotFoundException when the database file is missing. That
    /// exception propagates out of GenerateHtmlAsync before the output file is created.
    /// </summary>
    private static string CreateStorageTable()
    {
        var stringBuilder = new StringBuilder();
        var dbFileInfo = new FileInfo(StringConstants.DatabaseDataFilePath);
        var dbFileLength = dbFileInfo.Length;
        // Divides by 1000 and rounds to two decimals, so 1,234,567 bytes gives 1234.57 KB.
        var fileSizeKb = Math.Round(Convert.ToDouble(dbFileLength) / 1000.0, 2);

        stringBuilder.Append($"    <h2>Storage</h2>");
        stringBuilder.Append($"    <table>");
        stringBuilder.Append($"      <tbody><tr>");
        stringBuilder.Append($"        <td>Database location</td>");
        stringBuilder.Append($"        <td>{StringConstants.DatabaseDataFilePath}</td>");
        stringBuilder.Append($"      </tr>");
        stringBuilder.Append($"      <tr>");
        stringBuilder.Append($"        <td>Database size</td>");
        // The number is formatted with the current culture, so the decimal separator follows the
        // machine's settings.
        stringBuilder.Append($"        <td>{fileSizeKb.ToString()} KB</td>");
        stringBuilder.Append($"      </tr>");
        stringBuilder.Append($"    </tbody></table>");

        return stringBuilder.ToString();
    }
}
