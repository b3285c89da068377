using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Telvonex.Net.Tests")]
