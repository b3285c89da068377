using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Telvonex.Vehicle.Data.Tests")]
