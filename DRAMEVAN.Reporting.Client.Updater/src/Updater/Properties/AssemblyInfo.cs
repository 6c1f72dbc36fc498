using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DRAMEVAN.Tests")]
