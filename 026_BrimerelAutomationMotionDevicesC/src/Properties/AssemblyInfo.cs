using System.Reflection;

[assembly: AssemblyTitle("ChargerMaintenance")]
[assembly: AssemblyProduct("Charger Maintenance")]
// The build fills in the third part (days since 1 January 2000) and the fourth (seconds since
// midnight / 2), which -V shows as the build date.
[assembly: AssemblyVersion("2.1.*")]
