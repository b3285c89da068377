using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Telvonex.ClientCommunication.Tests")]
