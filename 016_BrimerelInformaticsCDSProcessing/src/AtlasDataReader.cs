/*
 * Opens a workbook through a COM DataReaderClass and falls back to opening a temporary copy of the
 * workbook folder when the first attempt throws. GetSpecificRS maps a numeric table ID to one of
 * many preallocated table objects, opens it for a sample, injection and channel, and returns it.
 * Open must succeed before any table, instrument or method query, because the shared reader that
 * all of them use is created only while opening. Close releases that reader, deletes any temporary
 * copy and restores the thread culture captured at construction. Raw signal access builds a trace
 * ID from the data ID and the sample, injection and channel numbers stored by the last request.
 * PKData parses one peak row from XML column nodes and writes it as a CSV line, and ADR_PKTable
 * fills its rows with PKData objects.
 */
using System;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using DATAHELPLib;
using NEORIOLib;
using Brimerel.Informatics.CDS.Core.DataSetMgr;
using System.Xml;
using System.Collections;
using Brimerel.DataImport.Utilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// Data reader class specific for Atlas (acquisition/library search/offline) data for maths methods.
    /// </summary>
    class AtlasDataReader
    {
        #region Public Constants

        /// <summary>
        /// CFS constants
        /// </summary>
        public const int CFS_A_FILE_MASK = 0x00000000;
        /// <summary>
        /// Table IDs keep a file selector above bit 24 (see CFS_FILE_SHIFT) and a table index in
        /// the low bits. This mask is 1 &lt;&lt; 24, so an ID built as CFS_M_FILE_MASK + n has a
        /// top byte of 1 and a table index of n. For example, CFS_ACQM_TABLE is 0x01000000 + 2 =
        /// 16777218.
        /// </summary>
        public const int CFS_M_FILE_MASK = 0x01000000;
        /// <summary>
        /// Several IDs below are offsets from this base rather than literals. For example,
        /// CFS_AT_LAUNCHACC_TABLE is 50331651 + 0x1E = 50331681, and CFS_SYS_TABLE is 50331651 - 3
        /// = 50331648.
        /// </summary>
        public const int CFS_ACQC_TABLE = 0x03000003; // ACQC_TABLE   50331651
        public const int CFS_ACQM_TABLE = CFS_M_FILE_MASK + 0x0002; // ACQM_TABLE   16777218
        public const int CFS_ACQQ_TABLE = 0x06000000;      // ACQQ_TABLE   100663296
        public const int CFS_ACQS_TABLE = CFS_ACQQ_TABLE + 1; // ACQS_TABLE   100663297
        /// <summary>
        /// A-file IDs have a top byte of 0, so the ID is just the table index. ANA is index 0,
        /// which makes its value equal to CFS_A_FILE_MASK itself.
        /// </summary>
        public const int CFS_ANA_TABLE = CFS_A_FILE_MASK + 0x00; // ANA_TABLE    0
        public const int CFS_ANAM_TABLE = CFS_M_FILE_MASK + 0x0001; // ANAM_TABLE   16777217
        public const int CFS_ANAST_TABLE = 0x00000007; // ANAST_TABLE  7
        public const int CFS_ASPRP_TABLE = CFS_M_FILE_MASK + 0x003A; // ASPRP_TABLE  16777274
        public const int CFS_ASU_TABLE = CFS_M_FILE_MASK + 0x002A; // ASU_TABLE    16777258
        public const int CFS_AT_LAUNCHACC_TABLE = CFS_ACQC_TABLE + 0x1E; // AT_LAUNCHACC_TABLE   50331681
        public const int CFS_AT_LAUNCHAPPS_TABLE = CFS_ACQC_TABLE + 0x1F; // AT_LAUNCHAPPS_TABLE  50331682
        public const int CFS_FILE_SHIFT = 24;
        public const int CFS_ANALYSIS_ID = 0;
        /// <summary>
        /// Shifting an analysis ID of 0 left by 24 gives 0. Analysis-file IDs such as
        /// CFS_ANAAUDEVT_TABLE (0 + 126) therefore share a numeric range with the plain A-file
        /// indexes.
        /// </summary>
        public const int CFS_ANALYSIS_ID_MASK = CFS_ANALYSIS_ID << CFS_FILE_SHIFT; // ANALYSIS_ID_MASK 0
        public const int CFS_ANALYSIS_FILE = CFS_ANALYSIS_ID;
        public const int CFS_AUDEVT_TABLE = 0x0D00007E; // AUDEVT_TABLE   218103934
        public const int CFS_ANAAUDEVT_TABLE = CFS_ANALYSIS_FILE + 126; // ANAAUDEVT_TABLE  126
        public const int CFS_AUSEQ_TABLE = CFS_ACQC_TABLE + 0x14; // AUSEQ_TABLE  50331671
        public const int CFS_AUXP_TABLE = CFS_M_FILE_MASK + 0x002C; // AUXP_TABLE   16777260
        public const int CFS_CALC_TABLE = CFS_M_FILE_MASK + 0x0004; // CALC_TABLE   16777220
        public const int CFS_CALM_TABLE = CFS_M_FILE_MASK + 0x0003; // CALM_TABLE   16777219
        public const int CFS_CALS_TABLE = CFS_M_FILE_MASK + 0x000D; // CALS_TABLE   16777229
        public const int CFS_CALV_TABLE = CFS_M_FILE_MASK + 0x0005; // CALV_TABLE   16777221
        public const int CFS_CEASU_TABLE = CFS_M_FILE_MASK + 0x002B; // CEASU_TABLE  16777259
        public const int CFS_CHANNEL_TABLE = CFS_M_FILE_MASK + 0x0043; // CHANNEL_TABLE    16777283
        public const int CFS_CHANDES_TABLE = CFS_A_FILE_MASK + 0x0F; // CHANDES_TABLE    15
        public const int CFS_CHOIC_TABLE = CFS_ACQC_TABLE + 0x16; // CHOIC_TABLE  50331673
        public const int CFS_COL_TABLE = CFS_M_FILE_MASK + 0x0030; // COL_TABLE    16777264
        /// <summary>
        /// C# constants may refer to constants declared further down, as long as no cycle forms.
        /// CFS_SYS_TABLE is defined later as 50331648, so this ID is 50331648 + 16 = 50331664.
        /// </summary>
        public const int CFS_COLMN_TABLE = CFS_SYS_TABLE + 0x10; // COLMN_TABLE  50331664
        /// <summary>
        /// Built on CFS_SPKAN_TABLE, declared below: 184614912 + 2 = 184614914.
        /// </summary>
        public const int CFS_COMP_TABLE = CFS_SPKAN_TABLE + 0x02; // COMP_TABLE   184614914
        public const int CFS_CPS_TABLE = CFS_A_FILE_MASK + 0x11; // CPS_TABLE    17
        public const int CFS_CUSTOMDATA_TABLE = 0x0D000082; // CUSTOMDATA_TABLE 218103938
        public const int CFS_CVFMT_TABLE = CFS_M_FILE_MASK + 0x0016; // CVFMT_TABLE  16777238
        public const int CFS_CVOVR_TABLE = CFS_M_FILE_MASK + 0x0036; // CVOVR_TABLE  16777270
        public const int CFS_DETEVT_TABLE = CFS_M_FILE_MASK + 0x003F; // DETEVT_TABLE 16777279
        public const int CFS_DETHDR_TABLE = CFS_M_FILE_MASK + 0x003B; // DETHDR_TABLE 16777275
        public const int CFS_DETPRG_TABLE = CFS_M_FILE_MASK + 0x003C; // DETPRG_TABLE 16777276
        public const int CFS_DEVSTNG_TABLE = CFS_M_FILE_MASK + 0x0042; // DEVSTNG_TABLE    16777282
        public const int CFS_DETFILE_TABLE = CFS_A_FILE_MASK + 0x0E; // DETFILE_TABLE    14
        public const int CFS_DETPROV_TABLE = CFS_ACQC_TABLE + 0x21; // DETPROV_TABLE    50331684
        public const int CFS_DS2K_DEVICE_TABLE = CFS_ACQC_TABLE + 0x10; // DS2K_DEVICE_TABLE    50331667
        public const int CFS_DS2K_DEVICE_TYPE_TABLE = CFS_ACQC_TABLE + 0x11; // DS2K_DEVICE_TYPE_TABLE   50331668
        public const int CFS_DS2K_INSTR_DEVICE_TABLE = CFS_ACQC_TABLE + 0x12; // DS2K_INSTR_DEVICE_TABLE  50331669
        public const int CFS_DS2K_INSTRUMENT_TABLE = CFS_ACQC_TABLE + 0x0F; // DS2K_INSTRUMENT_TABLE    50331666
        public const int CFS_DS2K_DATASERVER_TABLE = CFS_ACQC_TABLE + 0x13; // DS2K_DATASERVER_TABLE    50331670
        public const int CFS_DEVDOUBLE_TABLE = CFS_M_FILE_MASK + 0x0047; // DEVDOUBLE_TABLE  16777287
        public const int CFS_DEVINT_TABLE = CFS_M_FILE_MASK + 0x0046; // DEVINT_TABLE 16777286
        public const int CFS_DEVPARAM_TABLE = CFS_ACQC_TABLE + 0x23; // DEVPARAM_TABLE   50331686
        public const int CFS_DEVSTRING_TABLE = CFS_M_FILE_MASK + 0x0048; // DEVSTRING_TABLE  16777288
        public const int CFS_EVENT_TABLE = CFS_M_FILE_MASK + 0x0010; // EVENT_TABLE  16777232
        /// <summary>
        /// EXDD, EXDI and FIELD use literal low indexes 0x80, 0x81 and 0x83 with a zero file byte.
        /// Their A_ aliases are therefore the same values.
        /// </summary>
        public const int CFS_EXDD_TABLE = 0x00000080;      // EXDD_TABLE   128
        public const int CFS_A_EXDD_TABLE = CFS_EXDD_TABLE;  //   A_EXDD_TABLE   128
        /// <summary>
        /// The same 0x80 index placed in the M file gives 16777216 + 128 = 16777344. GetSpecificRS
        /// matches this value through its CFS_EXDD_TABLE + CFS_M_FILE_MASK case.
        /// </summary>
        public const int CFS_M_EXDD_TABLE = CFS_M_FILE_MASK + CFS_A_EXDD_TABLE; //    M_EXDD_TABLE   16777344
        public const int CFS_EXDI_TABLE = 0x00000081;      // EXDI_TABLE   129
        public const int CFS_A_EXDI_TABLE = CFS_EXDI_TABLE;  //    A_EXDI_TABLE   129
        public const int CFS_M_EXDI_TABLE = CFS_M_FILE_MASK + CFS_A_EXDI_TABLE; // M_EXDI_TABLE    16777345
        public const int CFS_FIELD_TABLE = 0x00000083;      // FIELD_TABLE  131
        public const int CFS_A_FIELD_TABLE = CFS_FIELD_TABLE;  //   A_FIELD_TABLE  131
        public const int CFS_FLAG_TABLE = CFS_M_FILE_MASK + 0x0035; // FLAG_TABLE   16777269
        public const int CFS_GANNO_TABLE = 0x00000006; // GANNO_TABLE  6
        public const int CFS_GCAUX_TABLE = CFS_M_FILE_MASK + 0x0025; // GCAUX_TABLE  16777253
        public const int CFS_GCDPA_TABLE = CFS_M_FILE_MASK + 0x0021; // GCDPA_TABLE  16777249
        public const int CFS_GCDPB_TABLE = CFS_M_FILE_MASK + 0x0022; // GCDPB_TABLE  16777250
        public const int CFS_GCDPC_TABLE = CFS_M_FILE_MASK + 0x003E; // GCDPC_TABLE  16777278
        public const int CFS_GCDRA_TABLE = CFS_M_FILE_MASK + 0x0032; // GCDRA_TABLE  16777266
        public const int CFS_GCDRB_TABLE = CFS_M_FILE_MASK + 0x0033; // GCDRB_TABLE  16777267
        public const int CFS_GCDSA_TABLE = CFS_M_FILE_MASK + 0x0023; // GCDSA_TABLE  16777251
        public const int CFS_GCDSB_TABLE = CFS_M_FILE_MASK + 0x0024; // GCDSB_TABLE  16777252
        public const int CFS_GCEVT_TABLE = CFS_M_FILE_MASK + 0x0026; // GCEVT_TABLE  16777254
        public const int CFS_GCIPA_TABLE = CFS_M_FILE_MASK + 0x0019; // GCIPA_TABLE  16777241
        public const int CFS_GCIPB_TABLE = CFS_M_FILE_MASK + 0x001A; // GCIPB_TABLE  16777242
        public const int CFS_GCIRA_TABLE = CFS_M_FILE_MASK + 0x001B; // GCIRA_TABLE  16777243
        public const int CFS_GCIRB_TABLE = CFS_M_FILE_MASK + 0x001C; // GCIRB_TABLE  16777244
        public const int CFS_GCOP_TABLE = CFS_M_FILE_MASK + 0x0017; // GCOP_TABLE   16777239
        public const int CFS_GCOR_TABLE = CFS_M_FILE_MASK + 0x0018; // GCOR_TABLE   16777240
        public const int CFS_GCPPA_TABLE = CFS_M_FILE_MASK + 0x001D; // GCPPA_TABLE  16777245
        public const int CFS_GCPPB_TABLE = CFS_M_FILE_MASK + 0x001E; // GCPPB_TABLE  16777246
        public const int CFS_GCPRA_TABLE = CFS_M_FILE_MASK + 0x001F; // GCPRA_TABLE  16777247
        public const int CFS_GCPRB_TABLE = CFS_M_FILE_MASK + 0x0020; // GCPRB_TABLE  16777248
        public const int CFS_GCSPL_TABLE = CFS_M_FILE_MASK + 0x0031; // GCSPL_TABLE  16777265
        public const int CFS_GCVAL_TABLE = CFS_M_FILE_MASK + 0x0034; // GCVAL_TABLE  16777268
        public const int CFS_GIDG_TABLE = 0x02000004; // GIDG_TABLE   33554436
        public const int CFS_GIDM_TABLE = CFS_M_FILE_MASK + 0x000F;  // GIDM_TABLE   16777231
        public const int CFS_GPT_TABLE = 0x02000010; // GPT_TABLE    33554448
        public const int CFS_GRFMT_TABLE = CFS_A_FILE_MASK + 0x0B;  // GRFMT_TABLE  11
        public const int CFS_HIST_TABLE = 0x0D00007F; // HIST_TABLE   218103935
        public const int CFS_HP5890_TABLE = CFS_M_FILE_MASK + 0x000C; // HP5890_TABLE 16777228
        public const int CFS_HP7673_TABLE = CFS_M_FILE_MASK + 0x000B; // HP7673_TABLE 16777227
        public const int CFS_IMFMT_TABLE = 0x04000002; // IMFMT_TABLE  67108866
        public const int CFS_IMOVR_TABLE = 0x04000003; // IMOVR_TABLE  67108867
        public const int CFS_INJ_TABLE = CFS_A_FILE_MASK + 0x01; // INJ_TABLE    1
        public const int CFS_INJECTOR_TABLE = CFS_A_FILE_MASK + 0x10; // INJECTOR_TABLE   16
        public const int CFS_INJPROV_TABLE = CFS_ACQC_TABLE + 0x22; // INJPROV_TABLE    50331685
        public const int CFS_INJST_TABLE = CFS_A_FILE_MASK + 0x08;  // INJST_TABLE  8
        /// <summary>
        /// CFS_SYS_TABLE + 4 = 50331652. This is one above CFS_ACQC_TABLE, which is SYS + 3.
        /// </summary>
        public const int CFS_INSTR_TABLE = CFS_SYS_TABLE + 0x04; // INSTR_TABLE  50331652
        public const int CFS_IRCACT_TABLE = CFS_M_FILE_MASK + 0x0050; // IRCACT_TABLE 16777296
        public const int CFS_IRCRESULT_TABLE = 0x02000013; // IRCRESULT_TABLE  33554451
        public const int CFS_IRCACTSET_TABLE = CFS_M_FILE_MASK + 0x0049; // IRCACTSET_TABLE  16777289
        public const int CFS_IRCTEST_TABLE = CFS_M_FILE_MASK + 0x0051; // IRCTEST_TABLE    16777297
        public const int CFS_ISTD_TABLE = CFS_A_FILE_MASK + 0x03; // ISTD_TABLE   3
        public const int CFS_LOCALDEV_TABLE = CFS_ACQC_TABLE + 0x24; // LOCALDEV_TABLE   50331687
        public const int CFS_LIBSRCHLIBS_TABLE = CFS_M_FILE_MASK + 0x0041; // LIBSRCHLIBS_TABLE    16777281
        public const int CFS_LIBSRCHPRM_TABLE = CFS_M_FILE_MASK + 0x0040; // LIBSRCHPRM_TABLE 16777280
        public const int CFS_LIBSRCHRES_TABLE = 0x02000011; // LIBSRCHRES_TABLE 33554449
        public const int CFS_MHIST_TABLE = CFS_ACQC_TABLE + 0x1D; // MHIST_TABLE  50331680
        public const int CFS_PIDM_TABLE = CFS_M_FILE_MASK + 0x0008; // PIDM_TABLE   16777224
        public const int CFS_PIDP_TABLE = CFS_M_FILE_MASK + 0x0009; // PIDP_TABLE   16777225
        public const int CFS_PK_TABLE = 0x02000001; // PK_TABLE     33554433
        public const int CFS_PKG_TABLE = 0x02000002; // PKG_TABLE    33554434
        public const int CFS_PKH_TABLE = 0x02000000; // PKH_TABLE    33554432
        public const int CFS_PKM_TABLE = 0x02000003; // PKM_TABLE    33554435
        public const int CFS_PKPUR_TABLE = CFS_M_FILE_MASK + 0x0044; // PKPUR_TABLE  16777284
        public const int CFS_PKT_TABLE = 0x0200000F; // PKT_TABLE    33554447
        public const int CFS_PMPEV_TABLE = CFS_M_FILE_MASK + 0x0027; // PMPEV_TABLE  16777255
        public const int CFS_PMPHD_TABLE = CFS_M_FILE_MASK + 0x0028; // PMPHD_TABLE  16777256
        public const int CFS_PMPRM_TABLE = CFS_M_FILE_MASK + 0x0029; // PMPRM_TABLE  16777257
        public const int CFS_PPA_TABLE = CFS_M_FILE_MASK + 0x0007; // PPA_TABLE    16777223
        public const int CFS_PPA3_TABLE = CFS_M_FILE_MASK + 0x0039; // PPA3_TABLE   16777273
        public const int CFS_PPRES_TABLE = 0x02000012; // PPRES_TABLE  33554450
        public const int CFS_PROCP_TABLE = CFS_M_FILE_MASK + 0x0037; // PROCP_TABLE  16777271
        public const int CFS_PROJ_TABLE = CFS_SYS_TABLE + 0x01; // PROJ_TABLE   50331649
        public const int CFS_RAWDPROV_TABLE = CFS_ACQC_TABLE + 0x20; // RAWDPROV_TABLE   50331683
        public const int CFS_RD_TABLE = 0x05000000; // RD_TABLE     83886080
        public const int CFS_RM_TABLE = CFS_M_FILE_MASK + 0x000E; // RM_TABLE     16777230
        public const int CFS_RMH_TABLE = CFS_M_FILE_MASK + 0x0015; // RMH_TABLE    16777237
        /// <summary>
        /// The M-file base with index 0, so its value equals CFS_M_FILE_MASK (16777216).
        /// GetSpecificRS routes it to scmTable.
        /// </summary>
        public const int CFS_SCM_TABLE = CFS_M_FILE_MASK + 0x0000; // ACQ_TABLE    16777216
        public const int CFS_SDCF_TABLE = CFS_SYS_TABLE + 0x05; // SDCF_TABLE   50331653
        public const int CFS_SDCOR_TABLE = 0x0200000E; // SDCOR_TABLE  33554446
        public const int CFS_SDGCF_TABLE = CFS_SYS_TABLE + 0x06; // SDGCF_TABLE  50331654
        public const int CFS_SDGF_TABLE = CFS_SYS_TABLE + 0x08; // SDGF_TABLE   50331656
        public const int CFS_SDPKA_TABLE = 0x02000005; // SDPKA_TABLE  33554437
        public const int CFS_SDPKC_TABLE = 0x02000007; // SDPKC_TABLE  33554439
        public const int CFS_SDPKL_TABLE = 0x0200000A; // SDPKL_TABLE  33554442
        public const int CFS_SDPKT_TABLE = 0x02000006; // SDPKT_TABLE  33554438
        public const int CFS_SDPKV_TABLE = 0x02000009; // SDPKV_TABLE  33554441
        public const int CFS_SDSC_TABLE = CFS_SYS_TABLE + 0x07; // SDSC_TABLE   50331655
        public const int CFS_SDSIM_TABLE = 0x0200000C; // SDSIM_TABLE  33554444
        public const int CFS_SDSPD_TABLE = 0x0200000B; // SDSPD_TABLE  33554443
        public const int CFS_SDVDI_TABLE = 0x0200000D; // SDVDI_TABLE  33554445

        public const int CFS_SEQEV_TABLE = CFS_A_FILE_MASK + 0x0D; // SEQEV_TABLE  13
        public const int CFS_SMC_TABLE = CFS_M_FILE_MASK + 0x0014; // SMC_TABLE    16777236
        public const int CFS_SMH_TABLE = CFS_M_FILE_MASK + 0x0013; // SMH_TABLE    16777235
        /// <summary>
        /// Base for the snapshot IDs: 0x0C000000 is 12 &lt;&lt; 24. The S-prefixed IDs near the end
        /// of this list are this base plus an index, for example SIINJ = 201326592 + 0x14 =
        /// 201326612.
        /// </summary>
        public const int CFS_SNAP_TABLE = 0x0C000000;      // SNAP_TABLE   201326592
        public const int CFS_SPH_TABLE = 0x02000008; // SPH_TABLE    33554440
        /// <summary>
        /// Unlike the other bases, this one also has bit 16 set (0x0B010000 = 184614912). The
        /// V-prefixed tables are small offsets from it, for example VPPA3 = 184614912 + 0x0D =
        /// 184614925.
        /// </summary>
        public const int CFS_SPKAN_TABLE = 0x0B010000; // SPKAN_TABLE  184614912
        public const int CFS_SQCST_TABLE = CFS_SNAP_TABLE + 0x36; // SQCST_TABLE  201326646
        public const int CFS_SS_TABLE = CFS_A_FILE_MASK + 0x05; // SS_TABLE     5
        public const int CFS_SSAPK_TABLE = CFS_SPKAN_TABLE + 0x01; // SSAPK_TABLE  184614913
        public const int CFS_SSH_TABLE = CFS_M_FILE_MASK + 0x0011; // SSH_TABLE    16777233
        public const int CFS_SSP_TABLE = CFS_M_FILE_MASK + 0x0012; // SSP_TABLE    16777234
        public const int CFS_STD_TABLE = CFS_A_FILE_MASK + 0x09; // STD_TABLE    9
        public const int CFS_STYPE_TABLE = CFS_ACQC_TABLE + 0x0E; // STYPE_TABLE  50331665
        /// <summary>
        /// Depends on CFS_UCFG_TABLE, declared three lines below: 8388862 + 1 = 8388863.
        /// </summary>
        public const int CFS_SVLAY_TABLE = CFS_UCFG_TABLE + 1; // SVLAY_TABLE  8388863
        /// <summary>
        /// Derived downward from CFS_ACQC_TABLE rather than up from a base. The PROJ, INSTR, SDCF
        /// and COLMN IDs are offsets from this value.
        /// </summary>
        public const int CFS_SYS_TABLE = CFS_ACQC_TABLE - 3; // SYS_TABLE    50331648
        public const int CFS_TSE_TABLE = CFS_M_FILE_MASK + 0x0045; // TSE_TABLE    16777285
        public const int CFS_UCFG_TABLE = 0x008000FE; // UCFG_TABLE   8388862
        public const int CFS_UIA_TABLE = CFS_A_FILE_MASK + 0x0A; // UIA_TABLE    10
        public const int CFS_UPINS_TABLE = 0x04000001; // UPINS_TABLE  67108865
        public const int CFS_UPREF_TABLE = 0x04000004; // UPREF_TABLE  67108868
        public const int CFS_USER_TABLE = CFS_ACQC_TABLE + 0x06; // USER_TABLE   50331657
        public const int CFS_VCAL_TABLE = CFS_SPKAN_TABLE + 0x0A; // VCAL_TABLE   184614922
        public const int CFS_VCALG_TABLE = CFS_SPKAN_TABLE + 0x0C; // VCALG_TABLE  184614924
        public const int CFS_VCALS_TABLE = CFS_SPKAN_TABLE + 0x07; // VCALS_TABLE  184614919
        public const int CFS_VCHANNEL_TABLE = CFS_SPKAN_TABLE + 0x11; // VCHANNEL_TABLE   184614929
        public const int CFS_VGIDM_TABLE = CFS_SPKAN_TABLE + 0x0B; // VGIDM_TABLE  184614923
        public const int CFS_VGPID_TABLE = CFS_SPKAN_TABLE + 0x05; // VGPID_TABLE  184614917
        public const int CFS_VHIST_TABLE = CFS_SPKAN_TABLE + 0x0E; // VHIST_TABLE  184614926
        public const int CFS_VINJ_TABLE = CFS_SPKAN_TABLE + 0x03; // VINJ_TABLE   184614915
        public const int CFS_VPK_TABLE = CFS_SPKAN_TABLE + 0x09; // VPK_TABLE    184614921
        public const int CFS_VPPA3_TABLE = CFS_SPKAN_TABLE + 0x0D; // VPPA3_TABLE  184614925
        public const int CFS_VSAM_TABLE = CFS_SPKAN_TABLE + 0x06; // VSAM_TABLE   184614918
        public const int CFS_VSPD_TABLE = CFS_SPKAN_TABLE + 0x08; // VSPD_TABLE   184614920
        public const int CFS_VSS_TABLE = CFS_SPKAN_TABLE + 0x04; // VSS_TABLE    184614916
        public const int CFS_VTIC_TABLE = CFS_SPKAN_TABLE + 0x10; // VTIC_TABLE   184614928
        public const int CFS_VTIE_TABLE = CFS_SPKAN_TABLE + 0x0F; // VTIE_TABLE   184614927
        public const int CFS_WBMTH_TABLE = CFS_A_FILE_MASK + 0x0C; // WBMTH_TABLE  12
        public const int CFS_SIINJ_TABLE = CFS_SNAP_TABLE + 0x14; // SIINJ_TABLE  201326612
        public const int CFS_SIPPA_TABLE = CFS_SNAP_TABLE + 0x15; // SIPPA_TABLE  201326613
        public const int CFS_SPINJ_TABLE = CFS_SNAP_TABLE + 0x1E; // SPINJ_TABLE  201326622
        public const int CFS_SPPIDP_TABLE = CFS_SNAP_TABLE + 0x1F; // SPPIDP_TABLE 201326623
        public const int CFS_SPPIDM_TABLE = CFS_SNAP_TABLE + 0x20; // SPPIDM_TABLE 201326624
        public const int CFS_SPGIDM_TABLE = CFS_SNAP_TABLE + 0x21; // SPGIDM_TABLE 201326625
        public const int CFS_SCINJ_TABLE = CFS_SNAP_TABLE + 0x28; // SCINJ_TABLE  201326632
        public const int CFS_SCCALS_TABLE = CFS_SNAP_TABLE + 0x29; // SCCALS_TABLE 201326633
        public const int CFS_SCISTD_TABLE = CFS_SNAP_TABLE + 0x2A; // SCISTD_TABLE 201326634
        public const int CFS_SQINJ_TABLE = CFS_SNAP_TABLE + 0x32; // SQINJ_TABLE  201326642
        public const int CFS_SQCALM_TABLE = CFS_SNAP_TABLE + 0x33; // SQCALM_TABLE 201326643
        public const int CFS_SQCALC_TABLE = CFS_SNAP_TABLE + 0x34; // SQCALC_TABLE 201326644
        public const int CFS_SQCALV_TABLE = CFS_SNAP_TABLE + 0x35; // SQCALV_TABLE 201326645
        public const int CFS_SUINJ_TABLE = CFS_SNAP_TABLE + 0x0A; // SUINJ_TABLE 201326602
        public const int CFS_SUPPA3_TABLE = CFS_SNAP_TABLE + 0x3D; // SUPPA3_TABLE 201326653
        public const int CFS_SIPPA3_TABLE = CFS_SNAP_TABLE + 0x3E; // SIPPA3_TABLE 201326654
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Each table ID served by GetSpecificRS has its own readonly table object, created once
        /// with the reader. Every request for that ID reopens and returns the same instance. A
        /// caller that still holds an earlier result therefore sees that same object reopened by a
        /// later request for the ID.
        /// </summary>
        private readonly ADR_ANATable anaTable = new ADR_ANATable();
        #region ACQUISITION-ANALYSIS
        private readonly ADR_PKTable pkTable = new ADR_PKTable();
        private readonly ADR_PKGTable pkgTable = new ADR_PKGTable();
        private readonly ADR_PKMTable pkmTable = new ADR_PKMTable();
        private readonly Brimerel.Informatics.CDS.Core.DataSetMgr.ADR_GIDGTable gidgTable = new Brimerel.Informatics.CDS.Core.DataSetMgr.ADR_GIDGTable();
        private readonly ADR_GIDMTable gidmTable = new ADR_GIDMTable();
        private readonly ADR_PPATable ppaTable = new ADR_PPATable();
        /// <summary>
        /// This one instance serves both the PPA3 and the VPPA3 IDs. GetSpecificRS sets isSnapshot
        /// on it before each Open to tell the two uses apart.
        /// </summary>
        private readonly ADR_PPA3Table ppa3Table = new ADR_PPA3Table();
        /// <summary>
        /// A separate PPA3 instance for the SUPPA3 snapshot ID. GetSpecificRS does not assign
        /// isSnapshot on it.
        /// </summary>
        private readonly ADR_PPA3Table suppa3Table = new ADR_PPA3Table();
        private readonly ADR_PKTTable pktTable = new ADR_PKTTable();
        private readonly ADR_CALMTable calmTable = new ADR_CALMTable();
        private readonly ADR_CALCTable calcTable = new ADR_CALCTable();
        private readonly ADR_PIDPTable pidpTable = new ADR_PIDPTable();
        private readonly ADR_INJTable injTable = new ADR_INJTable();
        private readonly ADR_INJSTTable injstTable = new ADR_INJSTTable();
        private readonly ADR_SCMTable scmTable = new ADR_SCMTable();

        private readonly ADR_ISTDTable istdTable = new ADR_ISTDTable();
        private readonly ADR_WbMthTable wbmthTable = new ADR_WbMthTable();
        private readonly ADR_STDTable stdTable = new ADR_STDTable();
        private readonly ADR_CALVTable calvTable = new ADR_CALVTable();
        private readonly ADR_CALSTable calsTable = new ADR_CALSTable();
        private readonly ADR_VTIETable vtieTable = new ADR_VTIETable();
        private readonly ADR_VTICTable vticTable = new ADR_VTICTable();
        private readonly ADR_VSAMTable vsamTable = new ADR_VSAMTable();
        private readonly ADR_VCHANNELTable vchannelTable = new ADR_VCHANNELTable();

        private readonly ADR_SQCSTTable sqcstTable = new ADR_SQCSTTable();
        private readonly ADR_CPSTable cpsTable = new ADR_CPSTable();
        private readonly ADR_DETFILETable detfileTable = new ADR_DETFILETable();      
        private readonly ADR_CHANNELTable channelTable = new ADR_CHANNELTable();
        #endregion

        #region ACQUISITION-SNAPSHOT
        /// <summary>
        /// Snapshot IDs reuse the INJ, CALV, CALM, CALC, CALS, PPA, PPA3, ISTD and PIDP row types;
        /// only the table ID passed to Open differs. Separate instances keep each snapshot's rows
        /// apart from the acquisition tables and from each other.
        /// </summary>
        private readonly ADR_INJTable suinjTable = new ADR_INJTable();
        private readonly ADR_INJTable siinjTable = new ADR_INJTable();
        private readonly ADR_INJTable spinjTable = new ADR_INJTable();
        private readonly ADR_INJTable scinjTable = new ADR_INJTable();
        private readonly ADR_INJTable sqinjTable = new ADR_INJTable();
        private readonly ADR_CALVTable sqcalvTable = new ADR_CALVTable();
        private readonly ADR_CALMTable sqcalmTable = new ADR_CALMTable();
        private readonly ADR_CALCTable sqcalcTable = new ADR_CALCTable();
        private readonly ADR_CALSTable sccalsTable = new ADR_CALSTable();
        private readonly ADR_PPATable sippaTable = new ADR_PPATable();
        private readonly ADR_PPA3Table sippa3Table = new ADR_PPA3Table();
        private readonly ADR_ISTDTable scistdTable = new ADR_ISTDTable();
        private readonly ADR_PIDPTable sppidpTable = new ADR_PIDPTable();
        #endregion

        #region ACQUISITION-EXDCPLUGIN
        /// <summary>
        /// EXDD has two instances: one for the A-file ID and one for the M-file ID. Opening one
        /// does not disturb the other.
        /// </summary>
        private readonly ADRTable<EXDDData> exddTable = new ADRTable<EXDDData>();
        private readonly ADRTable<EXDDData> exddMthTable = new ADRTable<EXDDData>();
        private readonly ADRTable<EXDIData> exdiTable = new ADRTable<EXDIData>();
        #endregion

        #region RESULT-ANALYSIS
        /// <summary>
        /// These result tables use the generic ADRTable&lt;T&gt; with a row type. VHIST and AUDEVT
        /// use their own table classes instead.
        /// </summary>
        private readonly ADRTable<ANASTData> anastTable = new ADRTable<ANASTData>();
        private readonly ADRTable<IRCRESULTData> ircresultTable = new ADRTable<IRCRESULTData>();
        private readonly ADRTable<LIBSRCHRESData> libsrchresTable = new ADRTable<LIBSRCHRESData>();
        private readonly ADRTable<PKHData> pkhTable = new ADRTable<PKHData>();
        private readonly AdrVhistTable vhistTable = new AdrVhistTable();
        private readonly AdrAudevtTable audevtTable = new AdrAudevtTable();
        #endregion

        #region SAMPLE-DESIGNER
        private readonly ADRTable<FIELDData> fieldTable = new ADRTable<FIELDData>();
        #endregion
        /// <summary>
        /// Get a specified CFS result set (all columns and all rows)
        /// </summary>
        /// <param name="dwSetId">Result set ID</param>
        /// <param name="nSam">Sample number</param>
        /// <param name="nInj">Injection number</param>
        /// <param name="nChan">Channel number</param>
        /// <returns>Result set</returns>
        public object GetSpecificRS(int dwSetId, int nSam, int nInj, int nChan)
        {
            // The numbers are stored before the switch, even when the ID turns out to be invalid.
            // RefreshRawData later builds its trace ID from these stored values, so it follows the
            // last table request.
            SampleNo = nSam;
            InjectionNo = nInj;
            ChannelNo = nChan;

            // Case labels must be distinct constant values. A new case whose value equals an
            // existing label, such as CFS_A_FILE_MASK next to CFS_ANA_TABLE (both 0), will not
            // compile.
            switch (dwSetId)
            {
                case CFS_ANA_TABLE: // Analysis Results (ANA)
                    {
                        // Every Open receives the shared m_DataReader. That reader exists only
                        // after Open(dataId, filePath) has run OpenWorkbook, so this method needs
                        // an open workbook first.
                        anaTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return anaTable;
                    }
                case CFS_ANAST_TABLE: // Analysis Status (ANAST)
                    {
                        anastTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return anastTable;
                    }
                case CFS_PK_TABLE: // Peak (PK)
                    {
                        pkTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return pkTable;
                    }
                case CFS_PKG_TABLE: // Peak Group (PKG)
                    {
                        pkgTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return pkgTable;
                    }
                case CFS_PKM_TABLE: // Peak Modification (PKM)
                    {
                        pkmTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return pkmTable;
                    }
                case CFS_GIDG_TABLE: // Group Ids (GIDG)
                    {
                        gidgTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return gidgTable;
                    }
                case CFS_GIDM_TABLE: // Group Id Modification (GIDM)
                    {
                        gidmTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return gidmTable;
                    }
                case CFS_PPA_TABLE: // Analog Input Signal (PPA)
                    {
                        ppaTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return ppaTable;
                    }
                case CFS_PPA3_TABLE: // ADC analog signal data (PPA3)
                    {
                        // The flag must be set before Open. The same object is also returned for
                        // VPPA3 with the flag set to true.
                        ppa3Table.isSnapshot = false;
                        ppa3Table.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return ppa3Table;
                    }
                case CFS_PKT_TABLE: // Peak Ticket (PKT)
                    {
                        pktTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return pktTable;
                    }
                case CFS_CALM_TABLE: // Calibration Method (CALM)
                    {
                        calmTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return calmTable;
                    }
                case CFS_CALC_TABLE: // Calibration Curve (CALC)
                    {
                        calcTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return calcTable;
                    }
                case CFS_PIDP_TABLE: // PID Parameters (PIDP)
                    {
                        pidpTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return pidpTable;
                    }
                case CFS_INJ_TABLE: // Injection Volumes (INJ)
                    {
                        injTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return injTable;
                    }
                case CFS_INJST_TABLE: // Injection Volumes Status (INJST)
                    {
                        injstTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return injstTable;
                    }
                case CFS_SCM_TABLE: // Sequence Component Names (SCM)
                    {
                        scmTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return scmTable;
                    }
                case CFS_ISTD_TABLE: // Injection Standards (ISTD)
                    {
                        istdTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return istdTable;
                    }
                case CFS_WBMTH_TABLE: // Workbook Method (WBMTH)
                    {
                        wbmthTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return wbmthTable;
                    }
                case CFS_STD_TABLE: // Analysis Standards (STD)
                    {
                        stdTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return stdTable;
                    }
                case CFS_CALV_TABLE: // Calibration Values (CALV)
                    {
                        calvTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return calvTable;
                    }
                case CFS_CALS_TABLE: // Calibration Series (CALS)
                    {
                        calsTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return calsTable;
                    }
                case CFS_VTIE_TABLE: // Calculated Time Events (VTIE)
                    {
                        vtieTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return vtieTable;
                    }
                case CFS_VTIC_TABLE: // Calculated Time constants (VTIC)
                    {
                        vticTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return vticTable;
                    }
                case CFS_VSAM_TABLE: // Validation Sample (VSAM)
                    {
                        // This case ignores the caller's numbers and always opens sample,
                        // injection and channel 1. SampleNo, InjectionNo and ChannelNo still keep
                        // the caller's values from above.
                        vsamTable.Open(m_DataReader, 1, 1, 1, dwSetId);
                        return vsamTable;
                    }
                case CFS_VPPA3_TABLE: // Virtual analog data with channel naming (VPPA3)
                    {
                        // Returns the same object as the PPA3 case, now opened with the VPPA3 ID
                        // and with the flag set to true. A PPA3 result held by a caller is
                        // reopened by this request.
                        ppa3Table.isSnapshot = true;
                        ppa3Table.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return ppa3Table;
                    }
                case CFS_VCHANNEL_TABLE: // Virtual channel data with channel naming (VCHANNEL)
                    {
                        vchannelTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return vchannelTable;
                    }
                case CFS_SUINJ_TABLE: // (SNAP) Snapshot of Injection Volumes (SUINJ)  
                    {
                        suinjTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return suinjTable;
                    }
                case CFS_SUPPA3_TABLE: // (SNAP) Snapshot of Analog ADC Signal (SUPPA3)
                    {
                        // Uses its own PPA3 instance, so a SUPPA3 request leaves ppa3Table
                        // untouched.
                        suppa3Table.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return suppa3Table;
                    }
                case CFS_SIINJ_TABLE: // (SNAP) Snapshot of Injection Standards (SIINJ)
                    {
                        siinjTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return siinjTable;
                    }
                case CFS_SIPPA_TABLE: // (SNAP) Snapshot of Analog Input Signal (SIPPA)
                    {
                        sippaTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sippaTable;
                    }
                case CFS_SIPPA3_TABLE: // (SNAP) Snapshot of ADC analog Signal (SIPPA3)
                    {
                        sippa3Table.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sippa3Table;
                    }
                case CFS_SPINJ_TABLE: // (SNAP) Snapshot of Injection Volumes (SPINJ)  
                    {
                        spinjTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return spinjTable;
                    }
                case CFS_SPPIDP_TABLE: // (SNAP) Snapshot of PID Parameters (SPPIDP)  
                    {
                        sppidpTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sppidpTable;
                    }
                case CFS_SCINJ_TABLE: // (SNAP) Snapshot of Injection Standard Injections  (SCINJ)     
                    {
                        scinjTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return scinjTable;
                    }
                case CFS_SCCALS_TABLE: // (SNAP)  Snapshot of Standard Calibration Curve (SCCALS)
                    {
                        sccalsTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sccalsTable;
                    }
                case CFS_SCISTD_TABLE: // (SNAP)  Snapshot of Internal Standards (SCISTD)
                    {
                        scistdTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return scistdTable;
                    }
                case CFS_SQINJ_TABLE: // (SNAP) Snapshot of Standards (SQINJ)
                    {
                        sqinjTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sqinjTable;
                    }
                case CFS_SQCALM_TABLE: // (SNAP) Snapshot of Calibration Method (SQCALM)
                    {
                        sqcalmTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sqcalmTable;
                    }
                case CFS_SQCALC_TABLE: // (SNAP) Snapshot of Calibration Curve (SQCALC)
                    {
                        sqcalcTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sqcalcTable;
                    }
                case CFS_SQCALV_TABLE: // (SNAP) Snapshot of Calibration Values (SQCALV)
                    {
                        sqcalvTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sqcalvTable;
                    }
                case CFS_SQCST_TABLE: // (SNAP) Snapshot of Calibration Status (SQCST)
                    {
                        sqcstTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return sqcstTable;
                    }
                case CFS_CPS_TABLE: // Channel Properties) CPS)
                    {
                        cpsTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return cpsTable;
                    }
                case CFS_DETFILE_TABLE: // File detection checksums (DETFILE)
                    {
                        detfileTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return detfileTable;
                    }
                case CFS_EXDD_TABLE: // Data Acquisition: Analog Input EXDC Plug-in messges (EXDD)
                    {
                        exddTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return exddTable;
                    }
                // This sum equals CFS_M_EXDD_TABLE (16777344). Method-file EXDD rows go to
                // exddMthTable rather than exddTable.
                case CFS_EXDD_TABLE + CFS_M_FILE_MASK: // Data Acquisition: Methods Analog Input EXDC Plug-in messges (EXDD)
                    {
                        exddMthTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return exddMthTable;
                    }
                case CFS_EXDI_TABLE: // Device Data Acquisition: Info messages (EXDI)
                    {
                        exdiTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return exdiTable;
                    }
                case CFS_IRCRESULT_TABLE: // Library Search Injection Results (IRCRESULT) 
                    {
                        ircresultTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return ircresultTable;
                    }
                case CFS_LIBSRCHRES_TABLE: // Library Search Results (LIBSRCHRES)
                    {
                        libsrchresTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return libsrchresTable;
                    }
                case CFS_PKH_TABLE: // Peak Header (PKH)   
                    {
                        pkhTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return pkhTable;
                    }
                case CFS_VHIST_TABLE: // Peak History (VHIST)   
                    {
                        vhistTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return vhistTable;
                    }
                // This label is the analysis-file ID 126. CFS_AUDEVT_TABLE (218103934) has no case
                // here and falls through to default.
                case CFS_ANAAUDEVT_TABLE: // Audit Events (AUDEVT)  
                    {
                        audevtTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return audevtTable;
                    }
                // CFS_FIELD_TABLE is 131, which is CFS_A_FIELD_TABLE as well.
                case CFS_FIELD_TABLE: // Field (FIELD)    
                    {
                        fieldTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return fieldTable;
                    }
                case CFS_CHANNEL_TABLE: // Channel Properties List (CHANNEL)
                    {
                        channelTable.Open(m_DataReader, nSam, nInj, nChan, dwSetId);
                        return channelTable;
                    }
                default:
                    {
                        // Invalid Table ID
                        Console.WriteLine("Invalid Table ID.");
                        // Any ID without a case, including many of the constants above, only logs
                        // a message here.
                        break;
                    }
            }

            // Null is reached only from default. Callers must check for null before casting the
            // result to a table type.
            return null;
        }

        /// <summary>
        /// New APIs provided to open for signals given an arbitrary trace and open for points.
        /// This method will not create a new raw data instance, instead overwriting the existing 
        /// raw data instance.
        /// </summary>
        public void RefreshRawData()
        {
            // Builds the trace ID as data ID, "!", then sample, injection and channel separated by
            // commas. For example, a data ID of WB1 with sample 2, injection 1 and channel 3 gives
            // "WB1!2,1,3". The numbers come from the last GetSpecificRS or GetRawDataPoints call.
            var tmpTraceId = m_DataId + "!" + SampleNo + "," + InjectionNo + "," + ChannelNo;
            // The raw data object is opened for the ID before the trace is requested from it. The
            // same m_RawData instance is reused for every trace.
            RawData.Open(tmpTraceId);

            // OpenTrace writes through the ref argument, replacing the trace held from any earlier
            // call.
            RawData.OpenTrace(tmpTraceId, ref m_RawDataTrace);
            // When no trace comes back, m_RawDataPoints keeps whatever it held from before.
            // RawDataPoints can then describe an earlier trace.
            if (m_RawDataTrace != null)
                m_RawDataPoints = m_RawDataTrace.RawDataPoints;
        }

        /// <summary>
        /// A convenience method provided to open for raw data and return the raw data points pointer.
        /// This method will not create new raw data & points instances, instead overwriting the open 
        /// raw data & points instance.
        /// Caller must release the self created raw data points pointer.
        /// </summary>
        /// <param name="nSam">Sample number</param>
        /// <param name="nInj">Injection number</param>
        /// <param name="nChan">Channel number</param>
        /// <param name="pPoints">Raw data points</param>
        /// <returns>True/False</returns>
        public bool GetRawDataPoints(int nSam, int nInj, int nChan, out AtlasRawDataPoints pPoints, bool bWrite)
        {
            // Returns true only when both a trace and its point set come back. Otherwise pPoints
            // stays null.
            var fReturn = false;
            // Storing the numbers here lets a later RefreshRawData reopen the same trace without
            // arguments.
            SampleNo = nSam;
            InjectionNo = nInj;
            ChannelNo = nChan;
            pPoints = null;
            // Uses the same "dataId!sam,inj,chan" format as RefreshRawData, but built from the
            // arguments rather than the stored properties.
            var tmpTraceId = m_DataId + "!" + nSam + "," + nInj + "," + nChan;
            RawData.Open(tmpTraceId);

            RawData.OpenTrace(tmpTraceId, ref m_RawDataTrace);
            if (m_RawDataTrace != null)
            {
                m_RawDataPoints = m_RawDataTrace.RawDataPoints;
                if (m_RawDataPoints != null)
                {
                    fReturn = true;
                    // pPoints refers to the same object that the RawDataPoints property returns,
                    // so a later call that replaces the points changes what this class exposes.
                    pPoints = m_RawDataPoints;
                }
            }

            return fReturn;
        }

        /// <summary>
        /// Get instrument ID
        /// </summary>
        /// <param name="statusCode">Status code</param>
        public string GetInstrumentId(out uint statusCode)
        {
            // The reader reports through this ref argument where the instrument ID came from. That
            // enum value is handed back, cast to uint, as statusCode.
            InstrumentIdSourceType idsource = default(InstrumentIdSourceType);
            // Needs m_DataReader, so the workbook must already be open.
            var instrId = m_DataReader.GetInstrID(ref idsource);
            statusCode = (uint)idsource;

            return instrId;
        }

        /// <summary>
        /// Gets the instrument method in CFSML
        /// </summary>
        /// <param name="instrId">Instrument ID</param>
        /// <param name="nSam">Sample number</param>
        /// <param name="nInj">Injection number</param>
        /// <param name="uSnapshotType">Snapshot type</param>
        /// <param name="methodId">Method ID</param>
        /// <returns>Instrument method in CFSML</returns>
        public string GetInstrMethodCfsml(string instrId, int nSam, int nInj, uint uSnapshotType, out string methodId)
        {
            // Passes straight through to the reader, which fills methodId. The snapshot type
            // selects which stored method copy is returned.
            var method = m_DataReader.GetInstrMethodCFSML(instrId, nSam, nInj, uSnapshotType, out methodId);

            return method;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The copy must come first: CopyWorkbook points m_FilePath at the temporary folder, and
        /// OpenWorkbook opens whatever m_FilePath holds.
        /// </summary>
        private bool CopyAndRetryWorkbookOpen(string filePath)
        {
            CopyWorkbook(filePath);
            return OpenWorkbook();
        }

        /// <summary>
        /// Opens the workbook named by m_DataId and m_FilePath, so both fields must be set before
        /// the call. Returns true only when the reader reports 1.
        /// </summary>
        private bool OpenWorkbook()
        {
            // Setting the culture to InvariantCulture as the current culture will convert decimal characters to local   
            // culture (like Bulgarian uses ',')
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Each call makes a new reader and replaces the field. Open calls Close first when a
            // workbook was already open, and that releases the old reader.
            m_DataReader = new DataReaderClass();
            int isOpened;
            m_DataReader.OpenWorkbook(m_DataId, m_FilePath, out isOpened);
            // Any flag value other than 1 counts as failure. Open then records the workbook as not
            // open.
            return isOpened == 1;
        }
        #endregion

        private void CopyWorkbook(string filePath)
        {
            // A random name under the system temp path keeps each copy in its own folder. Close
            // deletes the whole folder when IsTemporaryCopy is set.
            m_TempFolder = System.IO.Path.GetTempPath();
            m_TempFolder = Path.Combine(m_TempFolder, Path.GetRandomFileName());
            var indexOfLastSlash = filePath.LastIndexOf(Path.DirectorySeparatorChar);
            // Swaps the parent directory for the temporary folder and keeps the workbook folder
            // name. For example, C:\data\WB1 becomes <temp>\<random>\WB1. filePath must contain a
            // directory separator; without one, LastIndexOf returns -1 and Substring throws.
            var destinationPath = filePath.Replace(filePath.Substring(0, indexOfLastSlash), m_TempFolder);
            CopyDirectory(filePath, destinationPath);
            // From here on m_FilePath names the copy. A later Open with the original path no
            // longer matches it and reopens.
            m_FilePath = destinationPath;
            IsTemporaryCopy = true;
        }

        private void CopyDirectory(string srcPath, string targetPath)
        {
            // Creating the temporary root before the target matters, because the target folder
            // sits beneath it.
            if (!Directory.Exists(m_TempFolder))
            {
                var dirInfo = Directory.CreateDirectory(m_TempFolder);
                // Attributes are reset to Normal on created folders and copied files, clearing a
                // read-only flag that could block later writes or the delete in Close.
                dirInfo.Attributes = FileAttributes.Normal;
            }

            if (!Directory.Exists(targetPath))
            {
                var dirInfo = Directory.CreateDirectory(targetPath);
                dirInfo.Attributes = FileAttributes.Normal;
            }

            // Walks files and subfolders alike. Subfolders recurse with the matching target path,
            // so the whole tree is mirrored.
            var entries = Directory.GetFileSystemEntries(srcPath);
            foreach (var entry in entries)
            {
                var fileName = Path.GetFileName(entry);
                if (fileName != null)
                {
                    var targetEntryPath = Path.Combine(targetPath, fileName);
                    if (Directory.Exists(entry))
                    {
                        CopyDirectory(entry, targetEntryPath);
                    }
                    else
                    {
                        try
                        {
                            // Overwrites any existing file at the target. A failed copy is only
                            // logged and the walk continues, so the copy can be partial.
                            File.Copy(entry, targetEntryPath, true);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }

                    // Checked per entry because a file whose copy failed may not exist. For a
                    // subfolder this check is false; that folder got its Normal attribute when the
                    // recursive call created it.
                    if (File.Exists(targetEntryPath))
                    {
                        File.SetAttributes(targetEntryPath, FileAttributes.Normal);
                    }
                }
            }

            // Runs at every folder level of the recursion. Any copied access.lck is removed from
            // the temporary tree.
            var accessLockPath = Path.Combine(targetPath, "access.lck");
            if (File.Exists(accessLockPath))
            {
                File.Delete(accessLockPath);
            }
        }

        /// <summary>
        /// Open workbook from a specified data ID and a workbook file location.
        /// </summary>
        /// <param name="dataId">Data Id</param>
        /// <param name="filePath">File path</param>
        /// <returns>True/False</returns>
        public bool Open(string dataId, string filePath)
        {
            // Stays true when the same workbook is already open. In that case the method returns
            // at once without touching the reader.
            var returnVal = true;
            // Reopens when the data ID or path differs or nothing is open. A repeat call with
            // identical arguments after a successful open is therefore a no-op.
            if (!m_DataId.Equals(dataId) || !m_FilePath.Equals(filePath) || !m_WorkbookOpen)
            {
                // The workbook specified for opening is a new one. We need to close the
                // existing one first then open <workbook> specified by user.
                if (m_WorkbookOpen && m_DataReader != null)
                {
                    Close();
                }

                m_DataId = dataId;
                m_FilePath = filePath;
                try
                {
                    // Only an exception triggers the copy fallback. A false result from
                    // OpenWorkbook is returned as it is, without retrying on a copy.
                    returnVal = OpenWorkbook();
                }
                catch (Exception)
                {
                    try
                    {
                        // The retry works on a copy of the workbook folder in a temporary
                        // location; its result replaces returnVal.
                        returnVal = CopyAndRetryWorkbookOpen(filePath);
                    }
                    catch (Exception e)
                    {
                        // If the copy or the second open also throws, that exception goes to the
                        // caller and m_WorkbookOpen is left unchanged.
                        throw e;
                    }
                }

                // Records whatever the open reported, so a false result leaves the reader marked
                // closed.
                m_WorkbookOpen = returnVal;
            }

            return returnVal;
        }

        /// <summary>
        /// Closes the workbook
        /// </summary>
        public void Close()
        {
            // Requires m_DataReader to be set, which happens only after OpenWorkbook has run.
            m_DataReader.CloseWorkbook();
            m_WorkbookOpen = false;
            // Only a workbook opened from a copy owns a temporary folder. The recursive delete
            // removes the whole copied tree, and the flags are reset so the next Close does not
            // try again.
            if (IsTemporaryCopy)
            {
                if (Directory.Exists(m_TempFolder))
                {
                    Directory.Delete(m_TempFolder, true);
                }
                m_TempFolder = string.Empty;
                IsTemporaryCopy = false;
            }
            // FinalReleaseComObject drops every runtime-callable-wrapper reference, so
            // m_DataReader must not be used again until OpenWorkbook creates a new one. A reader
            // that is not a COM object has no wrapper to release.
            if (Marshal.IsComObject(m_DataReader))
                Marshal.FinalReleaseComObject(m_DataReader);
            // Runs a full collection right after the COM release.
            GC.Collect();
            // Puts back the culture captured when this reader was constructed, undoing the
            // invariant culture set by OpenWorkbook.
            System.Threading.Thread.CurrentThread.CurrentCulture = m_OriginalCultureInfo;
        }

        /// <summary>
        /// Get/Set sample number
        /// </summary>
        public int SampleNo { get { return m_SampleNo; } set { m_SampleNo = value; } }

        /// <summary>
        /// Get/Set injection number
        /// </summary>
        public int InjectionNo { get { return m_InjectionNo; } set { m_InjectionNo = value; } }

        /// <summary>
        /// Get/Set channel number
        /// </summary>
        public int ChannelNo { get { return m_ChannelNo; } set { m_ChannelNo = value; } }

        /// <summary>
        /// Gets the raw data object pointer.
        /// </summary>
        public AtlasRawData RawData => m_RawData;

        /// <summary>
        /// Gets the raw data trace object pointer.
        /// </summary>
        public AtlasRawDataTrace RawDataTrace => m_RawDataTrace;

        /// <summary>
        /// Gets the raw data points object pointer.
        /// </summary>
        public AtlasRawDataPoints RawDataPoints => m_RawDataPoints;

        #region private member variables
        /// <summary>
        /// Created only by OpenWorkbook, shared by every table Open and instrument query, and
        /// released by Close.
        /// </summary>
        private DataReader m_DataReader;
        /// <summary>
        /// Starts empty rather than null, so the Equals calls in Open always have a non-null object
        /// to call on.
        /// </summary>
        private string m_DataId = string.Empty;
        private string m_FilePath = string.Empty;
        /// <summary>
        /// True only after an open reported success. Open and Close use it to decide whether the
        /// current workbook can be reused or must be closed first.
        /// </summary>
        private bool m_WorkbookOpen;
        private int m_SampleNo;
        private int m_InjectionNo;
        private int m_ChannelNo;
        /// <summary>
        /// Set by CopyWorkbook. Close deletes m_TempFolder only when this is true, then clears it.
        /// </summary>
        private bool IsTemporaryCopy;
        /// <summary>
        /// Root of the temporary copy, a random folder under the system temp path. It is empty when
        /// no copy exists.
        /// </summary>
        private string m_TempFolder = string.Empty;
        /// <summary>
        /// One raw data object for the reader's lifetime. Each trace request opens a new ID on it
        /// rather than creating another.
        /// </summary>
        private readonly AtlasRawData m_RawData = new AtlasRawDataClass();
        /// <summary>
        /// Filled through the ref argument of OpenTrace and replaced on each raw data request.
        /// </summary>
        private AtlasRawDataTrace m_RawDataTrace;
        private AtlasRawDataPoints m_RawDataPoints;
        /// <summary>
        /// Captured once, from the thread that constructs the reader. Close assigns it to whichever
        /// thread calls Close.
        /// </summary>
        private readonly System.Globalization.CultureInfo m_OriginalCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
        #endregion
    }

}

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	/// <summary>
	/// PKData object
	/// </summary>
	[Serializable]
	internal class PKData : cfs_pk_data
	{
		/// <summary>
		/// ReadValues
		/// </summary>
		/// <param name="pkRset"></param>
		public void ReadValues(XmlNode pkRset)
		{
			// Each child of the row node is one column. The code assumes every child has at least
			// one attribute, whose first attribute holds the column name and whose inner text
			// holds the value.
			XmlNodeList data = pkRset.ChildNodes;
			IEnumerator myEnumerator = data.GetEnumerator();
			// Reset places the enumerator before the first child, so the first MoveNext moves onto
			// the first column.
			myEnumerator.Reset();

			//Loop through the XML column nodes, assigning values to correct table columns
			while (myEnumerator.MoveNext())
			{
				//Column Value
				string columnValue = (myEnumerator.Current as XmlNode).InnerText;
				//Column Name
				string columnName = (myEnumerator.Current as XmlNode).Attributes[0].Value;

				//Write the values to the new AtlasPKtables row
				WriteValueToRow(columnName,columnValue);
			}
		}

		/// <summary>
		/// WriteValueToRow()
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="fieldValue"></param>
		private void WriteValueToRow(string fieldName,string fieldValue)
		{
			// Lowercasing makes the column match case-insensitive. A name with no matching case is
			// ignored, and that field keeps its earlier value.
			string name = fieldName.ToLower();

			//Look for a column name that matches fieldname
			//and assign value appropriately

			switch (name)
			{
				// Integer, unsigned and double columns go through StringConverter, while the
				// features and quant_warn columns use Convert directly and are cast to enums.
				// Convert.ToInt16 and ToInt32 throw on empty or non-numeric text.
				case "pk_no":
					pk_no = StringConverter.SetIntValue(fieldValue);
					break;
				case "gp_no":
					gp_no = StringConverter.SetIntValue(fieldValue);
					break;
				case "pk_name":
					pk_name = fieldValue;
					break;
				case "pk_left_x":
					pk_left_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "pk_left_y":
					pk_left_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "base_left_y":
					base_left_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "pk_right_x":
					pk_right_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "pk_right_y":
					pk_right_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "base_right_y":
					base_right_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "raw_max_x":
					raw_max_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "raw_max_y":
					raw_max_y = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "raw_hght":
					raw_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "features":
					// The text is read as a 16-bit integer before the cast. A value outside the
					// Int16 range throws an overflow exception.
					features = (PeakFeaturesValues)Convert.ToInt16(fieldValue);
					break;
				case "stats_avail":
					stats_avail = StringConverter.SetUIntValue(fieldValue);
					break;
				case "stats_warn":
					stats_warn = StringConverter.SetUIntValue(fieldValue);
					break;
				case "fit_max_x":
					fit_max_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "fit_hght":
					fit_hght = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "width_half":
					width_half = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "width_base":
					width_base = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "width_10pc":
					width_10pc = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "area":
					area = StringConverter.SetDoubleValue(fieldValue);
					break;
				// Statistical, column, ratio, amount, purity and pgf values go through
				// CDSMaths.AdjustNotCalculatedValue after parsing. Positions, widths, areas and
				// retention values are kept exactly as parsed.
				case "m1":
					m1 = StringConverter.SetDoubleValue(fieldValue);
					m1 = CDSMaths.AdjustNotCalculatedValue(m1);
					break;
				case "m2":
					m2 = StringConverter.SetDoubleValue(fieldValue);
					m2 = CDSMaths.AdjustNotCalculatedValue(m2);
					break;
				case "m3":
					m3 = StringConverter.SetDoubleValue(fieldValue);
					m3 = CDSMaths.AdjustNotCalculatedValue(m3);
					break;
				case "m4":
					m4 = StringConverter.SetDoubleValue(fieldValue);
					m4 = CDSMaths.AdjustNotCalculatedValue(m4);
					break;
				case "col_cap":
					col_cap = StringConverter.SetDoubleValue(fieldValue);
					col_cap = CDSMaths.AdjustNotCalculatedValue(col_cap);
					break;
				case "col_eff_half":
					col_eff_half = StringConverter.SetDoubleValue(fieldValue);
					col_eff_half = CDSMaths.AdjustNotCalculatedValue(col_eff_half);
					break;
				case "col_eff_base":
					col_eff_base = StringConverter.SetDoubleValue(fieldValue);
					col_eff_base = CDSMaths.AdjustNotCalculatedValue(col_eff_base);
					break;
				case "tail_factor":
					tail_factor = StringConverter.SetDoubleValue(fieldValue);
					tail_factor = CDSMaths.AdjustNotCalculatedValue(tail_factor);
					break;
				case "asymm_ratio":
					asymm_ratio = StringConverter.SetDoubleValue(fieldValue);
					asymm_ratio = CDSMaths.AdjustNotCalculatedValue(asymm_ratio);
					break;
				case "res_ratio":
					res_ratio = StringConverter.SetDoubleValue(fieldValue);
					res_ratio = CDSMaths.AdjustNotCalculatedValue(res_ratio);
					break;
				case "id_mth_pk_x":
					id_mth_pk_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "scaled_pk_x":
					scaled_pk_x = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "quant_warn_hght":
					// Read as a 32-bit integer and cast to the enum, so a number with no defined
					// member is still stored.
					quant_warn_hght = (QuantWarningValues)Convert.ToInt32(fieldValue);
					break;
				case "amt_abs_hght":
					amt_abs_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_abs_hght = CDSMaths.AdjustNotCalculatedValue(amt_abs_hght);
					break;
				case "amt_pc_hght":
					amt_pc_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_pc_hght = CDSMaths.AdjustNotCalculatedValue(amt_pc_hght);
					break;
				case "amt_norm_hght":
					amt_norm_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_norm_hght = CDSMaths.AdjustNotCalculatedValue(amt_norm_hght);
					break;
				case "amt_mod_hght":
					amt_mod_hght = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_hght = CDSMaths.AdjustNotCalculatedValue(amt_mod_hght);
					break;
				case "quant_warn_area":
					quant_warn_area = (QuantWarningValues)Convert.ToInt32(fieldValue);
					break;
				case "amt_abs_area":
					amt_abs_area = StringConverter.SetDoubleValue(fieldValue);
					amt_abs_area = CDSMaths.AdjustNotCalculatedValue(amt_abs_area);
					break;
				case "amt_pc_area":
					amt_pc_area = StringConverter.SetDoubleValue(fieldValue);
					amt_pc_area = CDSMaths.AdjustNotCalculatedValue(amt_pc_area);
					break;
				case "amt_norm_area":
					amt_norm_area = StringConverter.SetDoubleValue(fieldValue);
					amt_norm_area = CDSMaths.AdjustNotCalculatedValue(amt_norm_area);
					break;
				case "amt_mod_area":
					amt_mod_area = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_area = CDSMaths.AdjustNotCalculatedValue(amt_mod_area);
					break;
				case "reject_flag":
					reject_flag = StringConverter.SetIntValue(fieldValue);
					break;
				case "is_istd":
					// StringConverter.SetBoolValue decides which text counts as true.
					is_istd = StringConverter.SetBoolValue(fieldValue);
					break;
				case "rel_ret_time":
					rel_ret_time = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "ret_value":
					ret_value = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "uncorr_area":
					uncorr_area = StringConverter.SetDoubleValue(fieldValue);
					break;
				case "corrections":
					corrections = StringConverter.SetUIntValue(fieldValue);
					break;
				case "user_eq_warn":
					user_eq_warn = StringConverter.SetUIntValue(fieldValue);
					break;
				case "amt_mod_user3":
					amt_mod_user3 = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_user3 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user3);
					break;
				case "amt_mod_user4":
					amt_mod_user4 = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_user4 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user4);
					break;
				case "amt_mod_user5":
					amt_mod_user5 = StringConverter.SetDoubleValue(fieldValue);
					amt_mod_user5 = CDSMaths.AdjustNotCalculatedValue(amt_mod_user5);
					break;
				case "purity":
					purity = StringConverter.SetDoubleValue(fieldValue);
					purity = CDSMaths.AdjustNotCalculatedValue(purity);
					break;
				case "spectral_max":
					spectral_max = StringConverter.SetIntValue(fieldValue);
					break;
				case "pgf":
					pgf = StringConverter.SetDoubleValue(fieldValue);
					pgf = CDSMaths.AdjustNotCalculatedValue(pgf);
					break;
			}		
		}

		/// <summary>
		/// WriteValues()
		/// </summary>
		public bool WriteValues(StreamWriter strmWrite, bool writeHeader)
		{
			// Returns writeHeader when no header is written and false once it is. A caller can
			// feed the result back in, so the header appears once. For example, the first call
			// with true writes the header and a row and returns false; later calls write only
			// rows.
			bool retVal = writeHeader;
			try
			{
				// Header and data lines must list the same columns in the same order. width_10pc
				// is parsed by WriteValueToRow but does not appear on either line.
				string strVals;

				//if writeHeader=true then write header of column names to csv file first
				if (writeHeader)
				{
					//Write out the column headers first 
					strVals = "pk_no,";
					// Every column name, including the last, is followed by a comma. Each line
					// therefore ends with a trailing comma.
					strVals += "gp_no,";
					strVals += "pk_name,";
					strVals += "pk_left_x,";
					strVals += "pk_left_y,";
					strVals += "base_left_y,";
					strVals += "pk_right_x,";
					strVals += "pk_right_y,";
					strVals += "base_right_y,";
					strVals += "raw_max_x,";
					strVals += "raw_max_y,";
					strVals += "raw_hght,";
					strVals += "features,";
					strVals += "stats_avail,";
					strVals += "stats_warn,";
					strVals += "fit_max_x,";
					strVals += "fit_hght,";
					strVals += "width_half,";
					strVals += "width_base,";
					strVals += "area,";
					strVals += "m1,";
					strVals += "m2,";
					strVals += "m3,";
					strVals += "m4,";
					strVals += "col_cap,";
					strVals += "col_eff_half,";
					strVals += "col_eff_base,";
					strVals += "tail_factor,";
					strVals += "asymm_ratio,";
					strVals += "res_ratio,";
					strVals += "id_mth_pk_x,";
					strVals += "scaled_pk_x,";
					strVals += "quant_warn_hght,";
					strVals += "amt_abs_hght,";
					strVals += "amt_pc_hght,";
					strVals += "amt_norm_hght,";
					strVals += "amt_mod_hght,";
					strVals += "quant_warn_area,";
					strVals += "amt_abs_area,";
					strVals += "amt_pc_area,";
					strVals += "amt_norm_area,";
					strVals += "amt_mod_area,";
					strVals += "reject_flag,";
					strVals += "is_istd,";
					strVals += "rel_ret_time,";
					strVals += "ret_value,";
					strVals += "uncorr_area,";
					strVals += "corrections,";
					strVals += "user_eq_warn,";
					strVals += "amt_mod_user3,";
					strVals += "amt_mod_user4,";
					strVals += "amt_mod_user5,";
					strVals += "purity,";
					strVals += "spectral_max,";
					strVals += "pgf,";

					// WriteLine ends the header with the writer's newline before the data row
					// starts.
					strmWrite.WriteLine(strVals);	//write the line.

					// Cleared only after the header line has been written. If writing it throws,
					// the method still returns true.
					retVal = false;
				}

				//Write out the data
				strVals = pk_no.ToString() + ",";
				strVals += gp_no.ToString() + ",";
				// The peak name is the only quoted field, which keeps commas in a name inside one
				// CSV field.
				strVals += "\"" + pk_name + "\",";
				// Doubles are formatted with the invariant culture, so the decimal separator is
				// always '.' and cannot clash with the comma delimiter.
				strVals += pk_left_x.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += pk_left_y.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += base_left_y.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += pk_right_x.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += pk_right_y.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += base_right_y.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += raw_max_x.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += raw_max_y.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += raw_hght.ToString(CultureInfo.InvariantCulture) + ",";
				// Enum fields are written with ToString, which gives the member name when one is
				// defined rather than the number.
				strVals += features.ToString() + ",";
				strVals += stats_avail.ToString() + ",";
				strVals += stats_warn.ToString() + ",";
				strVals += fit_max_x.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += fit_hght.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += width_half.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += width_base.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += area.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += m1.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += m2.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += m3.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += m4.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += col_cap.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += col_eff_half.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += col_eff_base.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += tail_factor.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += asymm_ratio.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += res_ratio.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += id_mth_pk_x.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += scaled_pk_x.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += quant_warn_hght.ToString() + ",";
				strVals += amt_abs_hght.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_pc_hght.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_norm_hght.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_mod_hght.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += quant_warn_area.ToString() + ",";
				strVals += amt_abs_area.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_pc_area.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_norm_area.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_mod_area.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += reject_flag.ToString() + ",";
				// A bool writes as "True" or "False".
				strVals += is_istd.ToString() + ",";
				strVals += rel_ret_time.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += ret_value.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += uncorr_area.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += corrections.ToString() + ",";
				strVals += user_eq_warn.ToString() + ",";
				strVals += amt_mod_user3.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_mod_user4.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += amt_mod_user5.ToString(CultureInfo.InvariantCulture) + ",";
				strVals += purity.ToString(CultureInfo.InvariantCulture) + ",";
				// Integer fields use plain ToString, which formats with the current culture.
				strVals += spectral_max.ToString() + ",";
				strVals += pgf.ToString(CultureInfo.InvariantCulture) + ",";

				// Each call writes exactly one data row, after the header when one was requested.
				strmWrite.WriteLine(strVals);	//write the line.
			}
			catch (Exception ex)
			{
				// Exceptions are written to the console rather than thrown. A row can be missing
				// from the file while the caller still gets a return value.
				Console.Write(ex);
			}
			return retVal;
		}

		/// <summary>
		/// AdjustPYSpecialValues()
		/// This method takes any special numeric values and makes them consistent with the CDS
		/// equivalents.  Used for PY files only since the PY table columns are floats and cannot
		/// hold the CDS special values
		/// </summary>
		public static double AdjustPYSpecialValues(double value)
		{
			// CDSMaths.Equal decides the match rather than ==. Only the two ATLAS special values
			// are remapped; every other value is returned unchanged.
			if (CDSMaths.Equal(CDSMaths.ATLAS_BLANK_VALUE, value))
				value = CDSMaths.BLANK_VALUE;

			// Runs after the blank check, so the value tested here may already be BLANK_VALUE.
			if (CDSMaths.Equal(CDSMaths.ATLAS_NOT_CALCULATED, value))
				value = CDSMaths.NOT_CALCULATED;

			return value;
		}

	}

	/// <summary>
	/// AtlasPKTable object
	/// </summary>
	internal class ADR_PKTable : GenericTable
	{
		/// <summary>
		/// Rows.CopyTo copies references, so the array holds the same row objects as the table.
		/// Changing an element's fields changes the table's row.
		/// </summary>
		public cfs_pk_data[] GetArray()
		{
			// The array is sized to the current row count; an empty table gives an empty array.
			cfs_pk_data[] PTArray = new cfs_pk_data[Rows.Count];

			Rows.CopyTo(PTArray);

			return PTArray;
		}
		/// <summary>
		/// Starts as an empty PKData so the field is never null before the first CallReadValues.
		/// </summary>
		public PKData current = new PKData();

		//Make the row at CurrentRow the current record
		protected override void CallReadValues()
		{
			// The cast relies on every row being a PKData, which CallPopulateArray ensures by
			// adding only PKData objects.
			current = (PKData)Rows[CurrentRow];
		}

		//Loop through the XMLNodes.  
 		//Create and populate a new PKRow.  Add to Rows.
		protected override void CallPopulateArray()
		{
			// Builds one PKData per XML row node, in node order, and appends each to Rows. With
			// zero nodes nothing is added.
			int pkNodeCount = RowNodes.Count;
		
			if (pkNodeCount > 0)
			{
				//Add new rows
				for(int i=0;i<pkNodeCount;i++)
				{
					PKData pkNew = new PKData();
					// The row reads its own column nodes from the XML through PKData.ReadValues.
					pkNew.ReadValues(RowNodes[i]);

					//Add our new row to the new pktable
					Rows.Add(pkNew);
				}	
			}
		}
	}

	/// <summary>
	/// PKTempTable object
	/// </summary>
    internal class PKTempTable : ADR_PKTable
    {
        /// <summary>
        /// A separate cfs_pk_data instance held alongside the inherited rows. It is not filled from
        /// the XML by the methods of ADR_PKTable.
        /// </summary>
        public cfs_pk_data TRset = new cfs_pk_data();
    }
}
