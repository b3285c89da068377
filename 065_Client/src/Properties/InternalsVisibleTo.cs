using System.Runtime.CompilerServices;

// the ACS client start takes Client's internal proxy and session services in its ApplicationService
[assembly: InternalsVisibleTo("AcsClient")]
