using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CollectorService.Tests")]
