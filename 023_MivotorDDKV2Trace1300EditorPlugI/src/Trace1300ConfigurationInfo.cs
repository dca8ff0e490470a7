namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    /// <summary>1300 Detector types.</summary>
    public enum Trace1300DetectorType : int
    {
        /// <summary>The type number is not known (no DetectorType value).</summary>
        UNKNOWN = -2,
        /// <summary>None.</summary>
        None = -1,
        /// <summary>FID - Detector</summary>
        FID = 0,
        /// <summary>FID with EPC board.</summary>
        FID_EPC = 1,
        /// <summary>TCD - Detector</summary>
        TCD = 2,
        /// <summary>TCD with EPC board.</summary>
        TCD_EPC = 3,
        /// <summary>ECD - Detector</summary>
        ECD = 4,
        /// <summary>ECD with EPC board.</summary>
        ECD_EPC = 5,
        /// <summary>TID - Detector</summary>
        TID = 6,
        /// <summary>TID with EPC board.</summary>
        TID_EPC = 7,
        /// <summary>FPD - Detector</summary>
        FPD = 8,
        /// <summary>FPD with EPC board.</summary>
        FPD_EPC = 9,
        /// <summary>NPD - Detector</summary>
        NPD = 10,
        /// <summary>NPD with EPC board.</summary>
        NPD_EPC = 11,
        /// <summary>PDD - Detector</summary>
        PDD = 20,
        /// <summary>PDD with EPC board.</summary>
        PDD_EPC = 21,
        /// <summary>GDI - Detector</summary>
        GDI = 22,
        /// <summary>GDI with EPC board.</summary>
        GDI_EPC = 23,

        /// <summary>Generic - Detector</summary>
        Generic = 100
    }

    /// <summary>1300 Inlet types.</summary>
    public enum Trace1300InletType : int
    {
        /// <summary>The type number is not known (no InletType value).</summary>
        UNKNOWN = -2,
        /// <summary>None.</summary>
        None = -1,
        /// <summary>SSL = Split/Splitless inlet.</summary>
        SSL = 0,
        /// <summary>SSL = Split/Splitless inlet with EPC board.</summary>
        SSL_EPC = 1,
        /// <summary>PTV = Programmed/temperature vaporizer inlet.</summary>
        PTV = 2,
        /// <summary>PTV_EPC with EPC Board.</summary>
        PTV_EPC = 3,
        /// <summary>Capillary Direkt Injection Inlet.</summary>
        Capillary = 4,
        /// <summary>Capillary Direkt Injection Inlet with EPC.</summary>
        Capillary_EPC = 5,
        /// <summary>Cool on column (COC) inlet.</summary>
        COC = 6,
        /// <summary>Cool on column (COC) inlet with EPC board.</summary>
        COC_EPC = 7,
        /// <summary>Single pressure controled packed inlet with fixed pressure.</summary>
        SinglePack = 8,
        /// <summary>Two pressure controled packed inlet with fixed pressure.</summary>
        DualPack = 9,
        /// <summary>Single pressure controled packed inlet with differential mass flow control.</summary>
        SinglePackMfc = 10,
        /// <summary>Two pressure controled packed inlet with differential mass flow control.</summary>
        DualPackMfc = 11,
        /// <summary>The septum-purged split/splitless inlet as the TRACE 1300 driver reports it (type 1).</summary>
        Septum = SSL_EPC
    }
}
