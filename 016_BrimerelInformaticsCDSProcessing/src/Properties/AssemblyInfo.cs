using System.Runtime.CompilerServices;

// Every reader type is internal: the example program and the tests reach them through this.
[assembly: InternalsVisibleTo("AtlasDataReaderExample")]
[assembly: InternalsVisibleTo("Brimerel.Informatics.CDS.Processing.AtlasDataReaders.Tests")]
