// OtelCollectorStandIn <port>: serves http://127.0.0.1:<port>/metrics until stopped.
using OtelCollectorStandIn;

await using var collector = await CollectorMetrics.StartAsync(int.Parse(args[0]));
Console.WriteLine($"Collector metrics on http://127.0.0.1:{args[0]}/metrics");
await Task.Delay(Timeout.Infinite);
