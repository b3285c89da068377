// NatsReloadEndpoint <broker port> <client certificate PEM> <client key PEM> <broker pid file>
using System.Security.Cryptography.X509Certificates;
using NatsReloadEndpoint;

using var pem = X509Certificate2.CreateFromPemFile(args[1], args[2]);
using var certificate = X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pfx), null);
using var endpoint = ReloadEndpoint.Start(int.Parse(args[0]), certificate, args[3]);
Console.WriteLine($"Answering {ReloadEndpoint.Subject} on 127.0.0.1:{args[0]}");
await Task.Delay(Timeout.Infinite);
