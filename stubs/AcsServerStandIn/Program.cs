// Runs the ACS server stand-in: AcsServerStandIn <api port> <proxy port> <external API key> <certificate PEM path>
// with two licence-plate cameras and the users "admin-token" (administrator) and "viewer-token" (first camera only).
using AcsServerStandIn;

var server = await AcsServer.StartAsync(int.Parse(args[0]), int.Parse(args[1]), Guid.Parse(args[2]), args[3]);
server.AddCamera("camera-1", "Gate camera", "ACCC8E000001", "device-1");
server.AddCamera("camera-2", "Exit camera", "ACCC8E000002", "device-2");
server.Users["admin-token"] = ("S-1-5-21-1", true, ["camera-1", "camera-2"]);
server.Users["viewer-token"] = ("S-1-5-21-2", false, ["camera-1"]);
Console.WriteLine($"ACS server stand-in on https://127.0.0.1:{args[0]}/Acs/Api/ and proxy https://127.0.0.1:{args[1]}/");
await Task.Delay(Timeout.Infinite);
