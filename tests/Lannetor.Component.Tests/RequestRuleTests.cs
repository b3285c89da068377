using System.Net.Http.Headers;
using Lannetor.Component.BFF.Aam.Target.Controllers;
using Lannetor.Component.BFF.Aam.Target.Services;
using Lannetor.Component.BFF.DismissedMessages.Controllers;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Config.ServiceRegistrations;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Core.Shared.Utils;
using Lannetor.Component.WebSockets;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Lannetor.Component.Tests;

public class RequestRuleTests
{
    private static readonly TelemetryService Telemetry = new(NullLogger<TelemetryService>.Instance, new TelemetryAggregationService());

    private static IStringLocalizer Localizer()
    {
        var services = new ServiceCollection().AddLogging();
        services.ConfigureLocalization();
        return services.BuildServiceProvider().GetRequiredService<IStringLocalizer>();
    }

    [Fact]
    public async Task DismissedMessage_MalformedIds_AreAnsweredWithBadRequestBeforeAnythingIsStored()
    {
        var controller = new DismissedMessageController(null!, Telemetry, Localizer(), NullLogger<DismissedMessageController>.Instance);
        var user = Guid.NewGuid().ToString();

        var badMessage = Assert.IsType<BadRequestObjectResult>(await controller.AddDismissedMessage("not-valid", user, CancellationToken.None));
        var badUser = Assert.IsType<BadRequestObjectResult>(await controller.AddDismissedMessage("update_42", "operator1", CancellationToken.None));
        var badRead = Assert.IsType<BadRequestObjectResult>(await controller.GetAllDismissedMessagesByUserId("operator1", CancellationToken.None));

        Assert.Equal("The message id format is incorrect", ((ErrorResponseModel)badMessage.Value!).Message);
        Assert.Equal("The user id format is incorrect", ((ErrorResponseModel)badUser.Value!).Message);
        Assert.IsType<ErrorResponseModel>(badRead.Value);
    }

    [Fact]
    public void Targets_UnknownZone_IsABadRequest()
    {
        var service = new BffTargetService(new FakeTargetService([]), new NoZones(), null!);
        var controller = new TargetsController(service, Localizer(), NullLogger<TargetsController>.Instance, Telemetry);

        Assert.Throws<ArgumentException>(() => service.GetTargets(withDeviceFolder: true, zoneId: "zon_99"));
        Assert.IsType<BadRequestObjectResult>(controller.GetTargets(withDeviceFolder: true, zoneId: "zon_99"));
        Assert.IsType<OkObjectResult>(controller.GetTargets(withDeviceFolder: false));
    }

    [Fact]
    public void DigestHeader_AnswersTheChallengeAsRfc2617Computes()
    {
        var challenge = new AuthenticationHeaderValue("Digest", "realm=\"testrealm@host.com\", qop=\"auth,auth-int\", nonce=\"dcd98b7102dd2f0e8b11d0f600bfb0c093\", opaque=\"5ccc069c403ebaf9f0171e9517f40e41\"");

        var header = LanneTorConnectHeaderScopedProvider.CreateDigestHeader(challenge, "GET", "/dir/index.html", "Mufasa", "Circle Of Life", "0a4f113b");

        var values = LanneTorConnectHeaderScopedProvider.ParseParameters(header["Digest ".Length..]);
        Assert.Equal("6629fae49393a05397450978507c4ef1", values["response"]);
        Assert.Equal("auth", values["qop"]);
        Assert.Equal("00000001", values["nc"]);
        Assert.Equal("5ccc069c403ebaf9f0171e9517f40e41", values["opaque"]);
        Assert.Equal("a, b", LanneTorConnectHeaderScopedProvider.ParseParameters("realm=\"a, b\", stale=false")["realm"]);
    }

    [Fact]
    public void LogTexts_PlaceTheArgumentsTheirCallersPass()
    {
        Assert.Equal("Started playing announcement Welcome on Lobby, Hall", LocalizationUtils.GetStringInEnglishOrDefault("StartedPlayingAnnouncementXOnY", ["Welcome", "Lobby, Hall"]));
        Assert.Equal("Lost connection to 2 devices [A, B]", LocalizationUtils.GetStringInEnglishOrDefault("LostConnectionToXDevicesY", [2, "[A, B]"]));
        Assert.Equal("Updated volume on volume controller Hall to 3", LocalizationUtils.GetStringInEnglishOrDefault("UpdatedVolumeOnVolumeControllerXToY", ["Hall", 3]));
    }

    private sealed class NoZones : IZoneService
    {
        public bool TryGetZone(string zoneId, out ZoneTreeNode zone)
        {
            zone = null!;
            return false;
        }

        public void Initialize(string rootZoneId, List<TargetDto> allTargets) => throw new NotSupportedException();
        public List<ZoneTreeNode> GetAllZones() => throw new NotSupportedException();
        public List<ZoneTreeNode> GetZones(List<ZoneDto> zoneDtos) => throw new NotSupportedException();
        public ZoneTreeNode? AddZone(TargetDto newZone, List<TargetDto> updatedTargets) => throw new NotSupportedException();
        public List<ZoneTreeNode> RemoveZones(TargetDto removedTarget) => throw new NotSupportedException();
        public List<ZoneTreeNode> UpdateZone(TargetDto updatedZone) => throw new NotSupportedException();
        public List<ZoneTreeNode> Update(ZoneTreeNode zone) => throw new NotSupportedException();
        public void ClearCache() => throw new NotSupportedException();
    }
}
