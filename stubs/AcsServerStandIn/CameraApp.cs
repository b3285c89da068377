// Stand-in for the licence-plate camera app (fflprapp) and the camera's application list, as reached
// through the ACS server's device proxy: lists allow/block/custom with names, edited by upload.cgi
// (command new -> upload chunks -> save) and read by <list>_list.cgi.
using System.Security;

namespace AcsServerStandIn;

public sealed class CameraApp
{
    private readonly object sync = new();
    private readonly Dictionary<string, List<string>> savedLists = new() { ["allow"] = [], ["block"] = [], ["custom"] = [] };
    private readonly Dictionary<string, List<string>> pendingLists = new();
    private readonly Dictionary<string, string> listNames = new() { ["allow"] = "Allow list", ["block"] = "Block list", ["none"] = "Custom list" };

    public IReadOnlyList<string> GetSavedList(string list)
    {
        lock (sync)
        {
            return savedLists[list].ToList();
        }
    }

    public (int Status, string ContentType, string Content) Handle(string method, string path, IDictionary<string, string>? form, string body)
    {
        lock (sync)
        {
            switch (path)
            {
                case "telvonex-cgi/applications/list.cgi":
                    return (200, "text/xml", "<reply result=\"ok\"><application Name=\"fflprapp\" NiceName=\"License Plate Verifier\" Version=\"2.8.1\" Status=\"Running\" /></reply>");
                case "local/fflprapp/allow_list.cgi":
                    return ListXml("allow");
                case "local/fflprapp/block_list.cgi":
                    return ListXml("block");
                case "local/fflprapp/custom_list.cgi":
                    return ListXml("custom");
                case "local/fflprapp/list_mgmt.cgi" when method == "GET":
                    return (200, "application/json", System.Text.Json.JsonSerializer.Serialize(new { lists = listNames.Select(l => new { mode = l.Key, name = l.Value }) }));
                case "local/fflprapp/list_mgmt.cgi":
                    var lists = System.Text.Json.Nodes.JsonNode.Parse(body)?["lists"]?.AsArray();
                    foreach (var list in lists ?? [])
                    {
                        var mode = list?["mode"]?.GetValue<string>();
                        if (mode != null && listNames.ContainsKey(mode))
                        {
                            listNames[mode] = list?["name"]?.GetValue<string>() ?? listNames[mode];
                        }
                    }

                    return (200, "application/json", "{}");
                case "local/fflprapp/upload.cgi":
                    return Upload(form ?? new Dictionary<string, string>());
                default:
                    return (404, "text/plain", "Not found");
            }
        }
    }

    private (int, string, string) ListXml(string list) =>
        (200, "text/xml", "<list>" + string.Concat(savedLists[list].Select(item => "<item>" + SecurityElement.Escape(item) + "</item>")) + "</list>");

    private (int, string, string) Upload(IDictionary<string, string> form)
    {
        if (!form.TryGetValue("list", out var list) || !savedLists.ContainsKey(list) || !form.TryGetValue("command", out var command))
        {
            return (400, "text/plain", "Bad request");
        }

        switch (command)
        {
            case "new":
                pendingLists[list] = [];
                return (200, "text/plain", "OK");
            case "upload" when pendingLists.TryGetValue(list, out var pending):
                pending.AddRange((form.TryGetValue("data", out var data) ? data : string.Empty)
                    .Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                return (200, "text/plain", "OK");
            case "save" when pendingLists.Remove(list, out var completed):
                savedLists[list] = completed;
                return (200, "text/plain", "OK");
            default:
                return (400, "text/plain", "No list upload in progress");
        }
    }
}
