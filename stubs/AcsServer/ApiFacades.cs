// Stands in for the ACS server's external API facades the audio component calls.
using System.Text.Json.Nodes;

namespace AcsServer;

public static class ApiFacades
{
    public static async Task<IResult> HandleAsync(AcsState store, StubOptions options, string facade, string method, JsonNode? body)
    {
        switch ($"{facade}/{method}")
        {
            case "TelemetryFacade/GetServerTelemetrySettings":
                return Results.Json(new { mayShareAnonymousData = false, sessionId = Guid.NewGuid().ToString(), userId = options.ServerId });
            case "SystemFacade/GetServerId":
                return Results.Json(new { id = options.ServerId });
            case "LanguageFacade/GetServerLanguage":
                return Results.Json(new { language = "en" });
            case "WebPageFacade/AddWebPage":
            {
                var id = "wp_" + (store.WebPages.Count + 1);
                var page = body?["addWebPageRequest"]?.AsObject().DeepClone().AsObject() ?? new JsonObject();
                page["webPageId"] = new JsonObject { ["id"] = id };
                store.WebPages[id] = page;
                return Results.Json(new { webPageId = new { id } });
            }
            case "WebPageFacade/UpdateWebPage":
            {
                var update = body?["updateWebPageRequest"]?.AsObject();
                var id = update?["webPageId"]?["id"]?.GetValue<string>();
                if (id is null || !store.WebPages.TryGetValue(id, out var page))
                {
                    return Results.NotFound();
                }

                foreach (var (name, value) in update!)
                {
                    page[name] = value?.DeepClone();
                }

                return Results.Ok();
            }
            case "WebPageFacade/RemoveWebPage":
            {
                var id = body?["removeWebPageRequest"]?["webPageId"]?["id"]?.GetValue<string>();
                return id is not null && store.WebPages.TryRemove(id, out _) ? Results.Ok() : Results.NotFound();
            }
            case "WebPageFacade/GetWebPageList":
                return Results.Json(new { webPages = store.WebPages.Values });
            case "PluginActionFacade/GetActions":
                return Results.Json(new { pluginActions = store.Actions.Values });
            case "PluginActionFacade/AddAction":
            case "PluginActionFacade/UpdateAction":
                store.Actions[body?["actionId"]?.ToString() ?? body?.ToJsonString() ?? ""] = body!.AsObject();
                return Results.Ok();
            case "PluginActionFacade/RemoveAction":
                return store.Actions.TryRemove(body?["actionId"]?.ToString() ?? "", out _) ? Results.Ok() : Results.NotFound();
            case "AlarmLogFacade/AddSystemAlarmEntry":
            case "AuditLogFacade/AddAuditEntry":
            case "EventLogFacade/AddEventLogEntry":
            {
                var entry = new JsonObject { ["log"] = facade, ["entry"] = body?.DeepClone() };
                store.LogEntries.Enqueue(entry);
                return Results.Ok();
            }
            case "PluginPermissionFacade/SetPermissions":
            case "WebPageFeatureFacade/SetWebPageFeaturesAsync":
            case "WebPageFeatureFacade/UpdateWebPageFeature":
                return Results.Ok();
            case "EventSubscriptionFacade/GetEventsSession":
                return Results.Json(new { sessionId = Guid.NewGuid().ToString() });
            case "EventSubscriptionFacade/GetEvents":
            {
                var timeout = body?["timeoutInMs"]?.GetValue<int>() ?? 10000;
                var until = DateTime.UtcNow.AddMilliseconds(Math.Min(timeout, 10000));
                var events = new List<JsonObject>();
                while (events.Count == 0 && DateTime.UtcNow < until)
                {
                    while (store.Events.TryDequeue(out var evt))
                    {
                        events.Add(evt);
                    }

                    if (events.Count == 0)
                    {
                        await Task.Delay(200);
                    }
                }

                return Results.Json(events);
            }
            default:
                return Results.NotFound();
        }
    }
}
