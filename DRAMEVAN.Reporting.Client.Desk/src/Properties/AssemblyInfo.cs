using System.Reflection;
using System.Runtime.InteropServices;
using DRAMEVAN.Reporting.Client.Desk;

// The names the program builds its data folders from (Program._CopyOldData, DRAMEVAN.Reporting.Client.API's Data)
// and shows in its captions come from ViewCustomizationSettings.
[assembly: AssemblyTitle(ViewCustomizationSettings.AssembylTitle)]
[assembly: AssemblyDescription(ViewCustomizationSettings.AssemblyDescription)]
[assembly: AssemblyCompany(ViewCustomizationSettings.AssemblyCompany)]
[assembly: AssemblyProduct(ViewCustomizationSettings.AssemblyProduct)]
[assembly: AssemblyCopyright(ViewCustomizationSettings.AssemblyCopyright)]
[assembly: ComVisible(false)]
// The updater (DRAMEVAN.Reporting.Client.Updater) compares the file version of the desk's exe with the version the server offers.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
// The desk's tests reach its internal pages and navigation.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DRAMEVAN.Tests")]
