using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.WebPage;
using Xunit;

namespace Telvonex.Vehicle.Data.Tests;

[Collection(VehicleDataCollection.Name)]
public class VehicleDataTests(VehicleDataHost service)
{
    /// <summary>
    /// api/Group: a group of the gate camera takes over the plates the camera app holds, is read back
    /// with them, and the camera gets the group's lists.
    /// </summary>
    [Fact]
    public async Task Group_CreatedFromCameraListsAndReadBack()
    {
        var gate = service.Acs.CameraApps["device-1"];
        Assert.Equal(200, gate.Handle("POST", "local/fflprapp/upload.cgi", new Dictionary<string, string> { ["command"] = "new", ["list"] = "allow" }, "").Status);
        gate.Handle("POST", "local/fflprapp/upload.cgi", new Dictionary<string, string> { ["command"] = "upload", ["list"] = "allow", ["data"] = "abc123,2026-01-01,Staff car\n" }, "");
        gate.Handle("POST", "local/fflprapp/upload.cgi", new Dictionary<string, string> { ["command"] = "save", ["list"] = "allow" }, "");

        var group = new { Name = "Gate", Devices = new[] { new { DeviceId = "device-1", DeviceName = "Gate camera", MacAddress = "ACCC8E000001" } } };
        using var create = await service.Client.SendAsync(service.Request(HttpMethod.Put, "api/Group/createGroup", "admin-token", JsonContent.Create(group)));
        Assert.True(create.StatusCode == HttpStatusCode.OK, await create.Content.ReadAsStringAsync());
        var groupId = await create.Content.ReadFromJsonAsync<long>();

        using var read = await service.Client.SendAsync(service.Request(HttpMethod.Get, "api/Group", "admin-token"));
        Assert.Equal(HttpStatusCode.OK, read.StatusCode);
        var groups = JsonDocument.Parse(await read.Content.ReadAsStringAsync()).RootElement;
        var created = groups.EnumerateArray().Single(g => g.GetProperty("id").GetInt64() == groupId);
        Assert.Equal("Gate", created.GetProperty("name").GetString());
        Assert.Equal("ABC123", created.GetProperty("allowList").EnumerateArray().Single().GetProperty("licensePlate").GetString());
        Assert.Equal(["ABC123,2026-01-01,Staff car"], gate.GetSavedList("allow"));
        Assert.Contains(service.Acs.AuditLog, entry => entry.Length > 0);
    }

    /// <summary>
    /// A plate on several lists of the cameras stays only on the strongest: block, then custom, then allow.
    /// </summary>
    [Fact]
    public async Task Group_DuplicatePlatesKeepTheBlockListEntry()
    {
        var exit = service.Acs.CameraApps["device-2"];
        foreach (var list in new[] { "allow", "block" })
        {
            exit.Handle("POST", "local/fflprapp/upload.cgi", new Dictionary<string, string> { ["command"] = "new", ["list"] = list }, "");
            exit.Handle("POST", "local/fflprapp/upload.cgi", new Dictionary<string, string> { ["command"] = "upload", ["list"] = list, ["data"] = "XYZ999,2026-01-01,Seen twice\n" }, "");
            exit.Handle("POST", "local/fflprapp/upload.cgi", new Dictionary<string, string> { ["command"] = "save", ["list"] = list }, "");
        }

        var group = new { Name = "Exit", Devices = new[] { new { DeviceId = "device-2", DeviceName = "Exit camera", MacAddress = "ACCC8E000002" } } };
        using var create = await service.Client.SendAsync(service.Request(HttpMethod.Put, "api/Group/createGroup", "admin-token", JsonContent.Create(group)));
        var groupId = await create.Content.ReadFromJsonAsync<long>();

        using var read = await service.Client.SendAsync(service.Request(HttpMethod.Get, "api/Group", "admin-token"));
        var created = JsonDocument.Parse(await read.Content.ReadAsStringAsync()).RootElement.EnumerateArray().Single(g => g.GetProperty("id").GetInt64() == groupId);
        Assert.Empty(created.GetProperty("allowList").EnumerateArray());
        Assert.Equal("XYZ999", created.GetProperty("blockList").EnumerateArray().Single().GetProperty("licensePlate").GetString());
        Assert.Empty(exit.GetSavedList("allow"));
    }

    [Fact]
    public async Task Group_BadRequestsAreRefused()
    {
        // No devices: 400 before anything is stored.
        using var noDevices = await service.Client.SendAsync(service.Request(HttpMethod.Put, "api/Group/createGroup", "admin-token", JsonContent.Create(new { Name = "Empty", Devices = Array.Empty<object>() })));
        Assert.Equal(HttpStatusCode.BadRequest, noDevices.StatusCode);
        // A user who may not manage groups, and a token the ACS server does not know.
        using var viewer = await service.Client.SendAsync(service.Request(HttpMethod.Put, "api/Group/createGroup", "viewer-token", JsonContent.Create(new { Name = "X" })));
        Assert.Equal(HttpStatusCode.Forbidden, viewer.StatusCode);
        using var unknown = await service.Client.SendAsync(service.Request(HttpMethod.Get, "api/Group", "no-such-token"));
        Assert.Equal(HttpStatusCode.Unauthorized, unknown.StatusCode);
    }

    /// <summary>
    /// api/LicensePlateImage: an image the event handling stored is served under the URL it was given.
    /// </summary>
    [Fact]
    public async Task LicensePlateImage_StoredImageIsServedAndBadIdsRefused()
    {
        var image = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 };
        var imageService = service.Services.GetRequiredService<ILicensePlateImageService>();
        var url = await imageService.TrySaveLicensePlateImageAsync(Convert.ToBase64String(image), new DateTime(2026, 3, 1, 12, 0, 0), CancellationToken.None);
        Assert.NotNull(url);

        using var served = await service.Client.SendAsync(service.Request(HttpMethod.Get, url!.PathAndQuery.TrimStart('/'), "admin-token"));
        Assert.Equal(HttpStatusCode.OK, served.StatusCode);
        Assert.Equal(image, await served.Content.ReadAsByteArrayAsync());

        using var badId = await service.Client.SendAsync(service.Request(HttpMethod.Get, "api/LicensePlateImage/2026-03-01/not-a-guid", "admin-token"));
        Assert.Equal(HttpStatusCode.BadRequest, badId.StatusCode);
        using var missing = await service.Client.SendAsync(service.Request(HttpMethod.Get, $"api/LicensePlateImage/2026-03-01/{Guid.NewGuid()}", "admin-token"));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    /// <summary>
    /// api/WebPage: once the service has added its pages to the ACS server, the list-management page
    /// id is served to administrators only.
    /// </summary>
    [Fact]
    public async Task WebPage_ListManagementPageIdAfterThePagesAreAdded()
    {
        await service.Services.GetRequiredService<IWebPageService>().AddLicensePlateWebPagesAsync(CancellationToken.None);
        var listManagementPage = service.Acs.WebPages.Single(page => page.Value.Key == "22d0cf8e-1c2b-4553-92a7-1cbe729aeff3");

        using var answer = await service.Client.SendAsync(service.Request(HttpMethod.Get, "api/WebPage/getListManagementWebPageId", "admin-token"));
        Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
        Assert.Equal(listManagementPage.Key, await answer.Content.ReadAsStringAsync());
        using var viewer = await service.Client.SendAsync(service.Request(HttpMethod.Get, "api/WebPage/getListManagementWebPageId", "viewer-token"));
        Assert.Equal(HttpStatusCode.Forbidden, viewer.StatusCode);
    }
}
