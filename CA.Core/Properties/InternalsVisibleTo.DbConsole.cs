using System.Runtime.CompilerServices;

// 084_DbConsole implements and uses CA.Core's internal IInstrumentationKeyService and DebugLogConfiguration.
[assembly: InternalsVisibleTo("DbConsole")]
