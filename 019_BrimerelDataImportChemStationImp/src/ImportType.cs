/*
 * Lists the kinds of ChemStation import source that the plugin can tell apart.
 */
namespace Brimerel.DataImport.ChemStationImportPlugin
{
    internal enum ImportType
    {
        Sequence,
        Batch,
        Channel,
        DataMethod,
        SampleList,
        Spectra,
        Spectra3D,
        MultiFile,
        Unknown
    }
}
