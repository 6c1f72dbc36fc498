using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DRAMEVAN.Reporting.Client.Desk")]
