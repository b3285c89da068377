using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Telvonex.DeviceDiscovery.Tests")]
