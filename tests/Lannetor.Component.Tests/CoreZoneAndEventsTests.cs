using System.Reflection;
using System.Text.Json.Nodes;
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.StreamingProfiles.Dto;
using Lannetor.Component.Core.StreamingProfiles.Services;
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.WebPages.Dto.AddWebPageRequest;
using Lannetor.Component.Core.WebPages.Dto.UpdateWebPageRequest;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Core.Zone.Cache;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.EventBridge.EventListener.Dto;
using Lannetor.Component.EventBridge.EventListener.Parsers;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.Extensions.Logging.Abstractions;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;
using Xunit;

namespace Lannetor.Component.Tests;

/// <summary>
/// The zone tree as the audio server lists it, and as the zone updates change it.
/// </summary>
public class ZoneTreeTests
{
    private static TargetDto Zone(string id, params string[] children) =>
        new() { Id = id, Type = "physicalZone", NiceName = "Zone " + id, Enabled = true, Children = [.. children] };

    private static List<string> ChildIds(ZoneCache cache, string id) =>
        cache.GetAllZones().Single(z => z.Id == id).Children.Select(c => c.Id).ToList();

    [Fact]
    public void CreateTree_TwoZonesListingEachOther_ThrowsInsteadOfRecursingForever()
    {
        List<TargetDto> targets = [Zone("zon_1", "zon_2"), Zone("zon_2", "zon_3"), Zone("zon_3", "zon_2")];

        Assert.Throws<ArgumentException>(() => ZoneTreeNode.CreateTree("zon_1", targets));
    }

    [Fact]
    public void Update_ChildSwappedAtSameCount_DropsTheOldChild()
    {
        var cache = new ZoneCache(NullLogger<ZoneCache>.Instance);
        List<TargetDto> targets = [Zone("zon_1", "zon_2", "zon_3"), Zone("zon_2", "zon_4"), Zone("zon_3", "zon_5"), Zone("zon_4"), Zone("zon_5")];
        cache.Initialize(targets[0], targets);

        // zon_5 leaves zon_3, then zon_2 takes zon_5 in place of zon_4.
        cache.Update(Zone("zon_3"));
        cache.Update(Zone("zon_2", "zon_5"));

        Assert.Equal(["zon_5"], ChildIds(cache, "zon_2"));
        Assert.DoesNotContain(cache.GetAllZones(), z => z.Id == "zon_4");
    }

    [Fact]
    public void Update_NodeWithChildMovedFromAnotherZone_ChildIsUnderOneZoneOnly()
    {
        var cache = new ZoneCache(NullLogger<ZoneCache>.Instance);
        List<TargetDto> targets = [Zone("zon_1", "zon_2", "zon_3"), Zone("zon_2", "zon_4"), Zone("zon_3"), Zone("zon_4")];
        cache.Initialize(targets[0], targets);

        cache.TryGetZone("zon_3", out ZoneTreeNode? zone3);
        cache.TryGetZone("zon_4", out ZoneTreeNode? zone4);
        zone3!.Children.Add(zone4!);
        cache.Update(zone3);

        Assert.Single(cache.GetAllZones(), z => z.Id == "zon_4");
        Assert.Equal(["zon_4"], ChildIds(cache, "zon_3"));
        Assert.Empty(ChildIds(cache, "zon_2"));
    }
}

/// <summary>
/// The duplicate page pruning of the zone map sync.
/// </summary>
public class ZoneWebPagePruningTests
{
    private sealed class RecordingWebPageService : IWebPageService
    {
        public List<string> Removed { get; } = [];
        public Task<bool> RemoveWebPageAsync(string webPageId, CancellationToken ct)
        {
            Removed.Add(webPageId);
            return Task.FromResult(true);
        }
        public Task<WebPage?> AddWebPageAsync(AddWebPageRequestWrapperDto webPage, string? aamKey, CancellationToken ct) => throw new NotSupportedException();
        public Task<bool> UpdateWebPageAsync(UpdateWebPageRequestWrapperDto webPage, CancellationToken ct, bool saveToDatabase = true) => throw new NotSupportedException();
        public List<WebPage> GetAllWebPages() => throw new NotSupportedException();
        public WebPage? GetWebPageByAamKey(string aamKey) => throw new NotSupportedException();
        public WebPage? GetWebPageByName(string webPageName) => throw new NotSupportedException();
        public Task SyncWebPagesAsync(CancellationToken ct) => throw new NotSupportedException();
    }

    private static WebPage Page(string id, string aamKey, string name) =>
        new() { Id = id, AamKey = aamKey, Name = name, Key = id, Uri = "" };

    [Fact]
    public async Task RemoveDuplicates_OtherZonesPageWithSameName_KeepsTheZonesCorrectPage()
    {
        var root = new ZoneTreeNode { Id = "zon_1", NiceName = "All" };
        var hall = new ZoneTreeNode { Id = "zon_2", NiceName = "Hall", Parent = root };
        var lobby = new ZoneTreeNode { Id = "zon_3", NiceName = "Lobby", Parent = root };
        root.Children.AddRange([hall, lobby]);
        // The lobby's page still carries the hall's name, e.g. after a rename.
        List<WebPage> pages = [Page("p1", "zon_2", "Hall"), Page("p2", "zon_2", "Old hall"), Page("p3", "zon_3", "Hall")];
        var webPages = new RecordingWebPageService();
        var service = new ZoneWebPageService(null!, null!, null!, webPages, null!, null!, null!, NullLogger<ZoneWebPageService>.Instance);

        MethodInfo prune = typeof(ZoneWebPageService).GetMethod("RemoveDuplicateZoneWebpages", BindingFlags.NonPublic | BindingFlags.Instance)!;
        await (Task)prune.Invoke(service, [new List<ZoneTreeNode> { root, hall, lobby }, pages, CancellationToken.None])!;

        Assert.Equal(["p2"], webPages.Removed);
    }
}

/// <summary>
/// Events and devices as the ACS server sends them, parsed and mapped for the audio manager.
/// </summary>
public class EventAndProfileParsingTests
{
    private static readonly TelemetryService Telemetry = new(NullLogger<TelemetryService>.Instance, new TelemetryAggregationService());

    private static EventResponseDto FeatureEvent(string id, JsonNode selectedParameters) => new()
    {
        EventName = "WebPageFeatureSelectedEvent",
        EventId = id,
        CreationTime = "",
        EventData = new JsonObject
        {
            ["pluginId"] = "telvonex_lannetor",
            ["SelectedFeature"] = new JsonObject { ["SelectedParameters"] = selectedParameters },
            ["UserToken"] = "token",
        },
    };

    [Fact]
    public void ParseEvents_EmptySelectedParameters_SkipsOnlyThatEvent()
    {
        var parser = new WebPageFeatureEventParser(Telemetry, NullLogger<WebPageFeatureEventParser>.Instance);

        List<PlayAnnouncementEvent> events = parser.ParseEvents(
            [FeatureEvent("1", new JsonObject()), FeatureEvent("2", new JsonObject { ["zon_2"] = "chime.mp3" })]);

        PlayAnnouncementEvent parsed = Assert.Single(events);
        Assert.Equal("zon_2", parsed.Target);
        Assert.Equal("chime.mp3", parsed.AudioFile);
    }

    [Fact]
    public async Task AddDevices_SourceIdWithoutUnderscore_IsReportedNotThrown()
    {
        var service = new StreamingProfilesService(null!, new FakeTargetService([]), Telemetry, NullLogger<StreamingProfilesService>.Instance);
        var device = new StreamingProfileTargetDto
        {
            TargetId = 7,
            NiceName = "Speaker",
            MicrophoneEnabled = false,
            Type = AudioManagerTargetTypeV1.Device,
            Sources = [new AudioSource { Id = "mic", Name = "Speaker", Enabled = false }],
        };

        await service.AddDevicesAsync([device], CancellationToken.None);
    }
}
