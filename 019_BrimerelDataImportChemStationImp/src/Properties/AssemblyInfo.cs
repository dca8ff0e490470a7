using System.Runtime.CompilerServices;

// The plug-in class is internal: the import framework creates it by reflection; the tests reach it through this.
[assembly: InternalsVisibleTo("Brimerel.DataImport.ChemStationImportPlugin.Tests")]
