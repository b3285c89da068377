using System.Runtime.CompilerServices;

// the client starts take Client's internal services (ACS: proxy and session services; ACM: the shutdown service)
[assembly: InternalsVisibleTo("AcsClient")]
[assembly: InternalsVisibleTo("AdmClient")]
[assembly: InternalsVisibleTo("FensaRia")]
[assembly: InternalsVisibleTo("Client.Tests")]
[assembly: InternalsVisibleTo("Client.Settings.Tests")]
