// Row types of the CDS processing engine's result sets (one class per CFS table), which the Atlas
// data readers fill column by column, and the enumerations their columns hold.
using System;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;

namespace Brimerel.Informatics.CDS.Processing.CDSDataDefinitions
{
    /// <summary>
    /// Every row type here is [Serializable] with public fields, so a field's name and type are
    /// part of the serialized form. Renaming or retyping a field stops data written earlier from
    /// reading back. The example's Describe prints fields in declaration order, so reordering
    /// changes its output too.
    /// </summary>
    [Serializable]
    public class cfs_ana_data
    {
        public string ana_name;
        public uint style;
        public int x_field_width;
        public int y_field_width;
        public bool use_style;
        public string analyst_name;
        public int cal_seq;
        public string ana_cmt;
        public string mth_id;
        public string run_syntax;
        public bool enforce_syntax;
        public string proj_syntax;
        public bool enforce_proj_syntax;
        public string instr_syntax;
        public bool enforce_instr_syntax;
        public string mth_syntax;
        public bool enforce_mth_syntax;
        public bool create_method;
        public bool start_run_now;
        public bool enforce_start_run;
        public string auth_user_id;
        public string auth_user_name;
        /// <summary>
        /// auth_date is a uint here, while cfs_anast_data.AuthDate is a DateTime; one does not
        /// assign to the other.
        /// </summary>
        public uint auth_date;
        public bool auth_state;
        public int workbook_version;
        public string template_id;
        public int pause_run;
        public bool imported;
        public bool irc;
        public int on_error;
        public bool skip_bad_inj;
    }

    [Serializable]
    public class cfs_anast_data
    {
        public string UserID;
        public string UserName;
        public DateTime AuthDate;
        public bool AuthStatus;
        public string Authreason;
        public int Authlevel;
    }

    [Serializable]
    public class cfs_audevt_data
    {
        public DateTime EvtDate;
        public string UserId;
        public string UserName;
        public string Computer;
        public string EventId;
        public string AppId;
        public string Response;
        public string Error;
        public string Context;
    }

    [Serializable]
    public class cfs_calc_data
    {
        public string pk_name;
        /// <summary>Gives the response-factor mode that an unidentified-peak mode stands for (both use one numbering).</summary>
        public static ResponseFactorMode ConvertUnidentifiedRFModeToRFMode(ResponseFactorMode mode)
        {
            // Any value, named or not, comes back unchanged. If either enum's numbering ever
            // differs, this becomes the place that needs a real mapping.
            return mode;
        }
        public ResponseFactorMode rf_mode;
        public bool cal_man;
        public double relat_factor;
        public double rf;
        public bool is_istd;
        public string istd_pk_name;
        public bool dil_pk;
        public bool use_def;
        /// <summary>
        /// curve_type through extrap_lo_pc have the same names and types as in cfs_calm_data, so
        /// copies between the two can go field by field.
        /// </summary>
        public CurveFitType curve_type;
        public bool force_thro_origin;
        public TransformationType x_trans;
        public TransformationType y_trans;
        public WeightFormula weighting;
        public Extrapolation extrap_hi_type;
        public double extrap_hi_pc;
        public Extrapolation extrap_lo_type;
        public double extrap_lo_pc;
        public double cup1;
        public double cup2;
        public string comp_gp_id;
        public string comp_id;
        public string gp_name;
        public double purity;
        public double cup3;
        public double cup4;
        public double cup5;
        public double rf_hght;
        public string named_pk_id;
        /// <summary>
        /// comp_type starts as UnidentifiedPeak (0) until a reader sets it. Because that is the
        /// default, Describe never prints it.
        /// </summary>
        public ComponentType comp_type;
        public string cut1;
        public string cut2;
        public string cut3;
        public int res_pk_type;
        public string res_pk_name;
    }

    [Serializable]
    public class cfs_calm_data
    {
        public CalibrationTypeEnum cal_type;
        public CalibrationBaseEnum cal_base;
        public ResponseFactorMode uncal_pk_rsp_type;
        public double const_rsp_area;
        public double const_rsp_hght;
        public CalculatedAmounts amts_calc;
        public string user_eq_area;
        public string user_eq_hght;
        public CurveFitType curve_type;
        public bool force_thro_origin;
        public TransformationType x_trans;
        public TransformationType y_trans;
        public WeightFormula weighting;
        public Extrapolation extrap_hi_type;
        public double extrap_hi_pc;
        public Extrapolation extrap_lo_type;
        public double extrap_lo_pc;
        public int mod_date;
        public string named_pk;
        public CurveFitType rv_curve_type;
        public bool rv_force_zero;
        public string user_eq_3;
        public string user_eq_4;
        public string user_eq_5;
    }

    [Serializable]
    public class cfs_cals_data
    {
        public string pk_name;
        public double conc;
        public string std_id;
        public ComponentType comp_type;
    }

    [Serializable]
    public class cfs_calv_data
    {
        /// <summary>
        /// The names sample_number, injection_number and channel_number differ from the sam_no,
        /// sam_inj_no and channel_no used elsewhere, so copying by field name does not line up.
        /// </summary>
        public int sample_number;
        public int injection_number;
        public string pk_name;
        public double std_amt;
        public double std_area;
        public double std_hght;
        public int channel_number;
        public string std_id;
        public double istd_ratio_area;
        public double istd_ratio_hght;
        public double istd_ratio_area_disp;
        public double istd_ratio_hght_disp;
        public InternalStandardRatioType ratio_type;
        public uint inj_stat;
        public double rf_area;
        public double rf_hght;
        public double rrf_area;
        public double rrf_hght;
        public string atlas_data_id;
        public double std_conc;
        public double std_volume;
        public double std_purity;
    }

    [Serializable]
    public class cfs_channel_data
    {
        public int instr_no;
        public int detector_no;
        /// <summary>
        /// RawDataProvider has no named members, so provider_no prints as a number.
        /// </summary>
        public RawDataProvider provider_no;
        public string detector_descr;
        public bool threed_flag;
        public int device_id;
        public int source_no;
        public bool not_in_use;
        public int channel_no;
        public string channel_descr;
        public int base_channel;
        public string channel_name;
        public string device_ident;
        public double acq_rate;
        public int inlet_id;
        public bool IsAuxiliary;
    }

    [Serializable]
    public class cfs_cps_data
    {
        public int sam_no;
        public int sam_inj_no;
        public int channel_no;
        public bool user_mod;
    }

    [Serializable]
    public class cfs_detfile_data
    {
        public int sample_no;
        public int injection_no;
        public int detector_no;
        public string rawfile_name;
    }

    [Serializable]
    public class cfs_exdd_data
    {
        public uint TableId;
        public string UserName;
        public string ColumnId;
        public string ColumnName;
        public XdbUnit DispUnits;
        public int Attr;
    }

    [Serializable]
    public class cfs_exdi_data
    {
        public string GridId;
        public uint TableId;
        public string UserName;
        public string ColumnId;
        public int DisplayColumn;
        public bool IsDisplayed;
        public bool IsHidden;
        public int DispWidth;
        public string DispFormat;
        public bool IsFrozen;
    }

    [Serializable]
    public class cfs_field_data
    {
        public uint table_id;
        public string column_id;
        public string column_name;
        public int data_type;
        public string field_type;
        public int size;
        public int property;
        public bool is_displayed;
    }

    [Serializable]
    public class cfs_gidg_data
    {
        public string GpName;
        public double Area;
        public double TotPkHght;
        public double AmtAbsHght;
        public double AmtPcHght;
        public double AmtNormHght;
        public double AmtModHght;
        public double AmtAbsArea;
        public double AmtPcArea;
        public double AmtNormArea;
        public double AmtModArea;
        public uint QuantWarnHght;
        public uint QuantWarnArea;
        public double AmtGrpNormArea;
        public double AmtGrpNormHght;
        public uint UserEqWarn;
        public double AmtModUser3;
        public double AmtModUser4;
        public double AmtModUser5;
    }

    [Serializable]
    public class cfs_gidm_data
    {
        public string gp_name;
        public string pk_name;
        public GroupIdentType gp_type;
        public double start;
        public double end;
        public GroupQuantType quant_type;
        public int channel_no;
    }

    [Serializable]
    public class cfs_inj_data
    {
        public GlobalSampleType sam_type;
        public int subtracted;
        public double inj_vol;
        public ResponseFactorUpdateMode rf_update_mode;
        public double sam_conc;
        public StandardSequenceType std_seq;
        public double sup1;
        public double sup2;
        public uint inj_stat;
        public string instr_mth_id;
        public string integ_mth_id;
        public string calib_mth_id;
        public StandardPatternType std_pattern_type;
        public string chrom_label;
        public string sam_id;
        public string mth_id;
        public string bot_id;
        public string std_id;
        public string grade_name;
        public string lims_id;
        public AcquisitionState acq_status;
        public string rept_file;
        public string sam_name;
        public string sut1;
        public string sut2;
        public string sut3;
        public double sup3;
        public double sup4;
        public double sup5;
        public int det_no;
        public int inj_no;
        public RTUpdateModeType rt_update_mode;
        public string blank_di;
        public string user_sam_type;
        public double acq_time;
        public int sam_no;
        public int sam_inj_no;
        public int injector_id;
        public string action_set;
        public IRCReinjectType reinject;
        public int reinject_count;
    }

    [Serializable]
    public class cfs_injst_data
    {
        public int sam_no;
        public int sam_inj_no;
        public int det_no;
        public int subtracted;
        public AcquisitionState acq_status;
        public string chan_acq_status;
    }

    [Serializable]
    public class cfs_ircresult_data
    {
        public string ActionSet;
        public int TestType;
        public string PkName;
        public string TestParam;
        public double Result;
        public string Status;
        public string Comment;
    }

    [Serializable]
    public class cfs_istd_data
    {
        public int sample_number;
        public string pk_name;
        public double pk_conc;
    }

    [Serializable]
    public class cfs_libsrchres_data
    {
        public double peak_rt;
        public int peak_no;
        public int hit_no;
        public double hit_quality_index;
        public string compound_name;
        public string library_path;
        public string library_name;
        public int library_entry_no;
        public string hit_text_info;
        public int return_type;
        public bool selected_hit;
        public bool spec_processed;
        public double peak_zone_start;
        public double peak_zone_end;
        public double front_regs_start;
        public double front_reg_end;
        public double back_reg_start;
        public double back_reg_end;
    }

    [Serializable]
    public class cfs_pidp_data
    {
        public double rel_to_value;
        public double ret_value;
        public double loc_win_minus;
        public double loc_win_plus;
        public int channel_no;
        public string pk_name;
        public bool ref_pk;
        public int win_type;
        public IdentificationPeakIdMode pk_id_mode;
        public double pk_max_x;
        public double lower_limit;
        public double upper_limit;
        public RTUpdateModeType rt_update_mode;
        public int rt_update_count;
        public string rel_to_pk;
    }

    [Serializable]
    public class cfs_pk_data
    {
        public int pk_no;
        public int gp_no;
        public string pk_name;
        public double pk_left_x;
        public double pk_left_y;
        public double base_left_y;
        public double pk_right_x;
        public double pk_right_y;
        public double base_right_y;
        public double raw_max_x;
        public double raw_max_y;
        public double raw_hght;
        /// <summary>
        /// features, quant_warn_hght and quant_warn_area use enums without members, so their values
        /// print as numbers, e.g. "6".
        /// </summary>
        public PeakFeaturesValues features;
        public uint stats_avail;
        public uint stats_warn;
        public double fit_max_x;
        public double fit_hght;
        public double width_half;
        public double width_base;
        public double width_10pc;
        public double area;
        public double m1;
        public double m2;
        public double m3;
        public double m4;
        public double col_cap;
        public double col_eff_half;
        public double col_eff_base;
        public double tail_factor;
        public double asymm_ratio;
        public double res_ratio;
        public double id_mth_pk_x;
        public double scaled_pk_x;
        public QuantWarningValues quant_warn_hght;
        public double amt_abs_hght;
        public double amt_pc_hght;
        public double amt_norm_hght;
        public double amt_mod_hght;
        public QuantWarningValues quant_warn_area;
        public double amt_abs_area;
        public double amt_pc_area;
        public double amt_norm_area;
        public double amt_mod_area;
        public int reject_flag;
        public bool is_istd;
        public double rel_ret_time;
        public double ret_value;
        public double uncorr_area;
        public uint corrections;
        public uint user_eq_warn;
        public double amt_mod_user3;
        public double amt_mod_user4;
        public double amt_mod_user5;
        public double purity;
        public int spectral_max;
        public double pgf;
    }

    [Serializable]
    public class cfs_pkg_data
    {
        public int gp_no;
        public double gp_left_x;
        public double gp_left_y;
        public double gp_right_x;
        public double gp_right_y;
        public double pk_gp_curv;
        public GroupFeaturesValues features;
        public int start_pk;
        public int end_pk;
        public double curv_left_x;
        public double curv_left_y;
        public double curv_right_x;
        public double curv_right_y;
    }

    [Serializable]
    public class cfs_pkh_data
    {
        public double PkAreaTot;
        public double PkHghtTot;
        public int NumPks;
        /// <summary>
        /// Dates a reader does not set stay DateTime.MinValue, which Describe skips as a default.
        /// </summary>
        public DateTime ProcDate;
        public DateTime PkProcDate;
        public DateTime PkIdentDate;
        public DateTime PkCalDate;
        public DateTime PkQuantDate;
        public double VoidVolTime;
        public string UserID;
        public string SysID;
        public string PkProcUserID;
        public string PkProcSysID;
        public string PkIdentUserID;
        public string PkIdentSysID;
        public string PkCalUserID;
        public string PkCalSysID;
        public string PkQuantUserID;
        public string PkQuantSysID;
        public string MthDi;
        public string PkProcMthDi;
        public string PkIdentMthDi;
        public string PkCalMthDi;
        public string PkQuantMthDi;
    }

    [Serializable]
    public class cfs_pkm_data
    {
        public string pk_name;
        public double pk_max_x;
    }

    [Serializable]
    public class cfs_pkt_data
    {
        public string total_id;
        public int num_pks;
        public double area;
        public double hght;
        public double amt_abs_area;
        public double amt_pc_area;
        public double amt_norm_area;
        public double amt_mod_area;
        public double amt_abs_hght;
        public double amt_pc_hght;
        public double amt_norm_hght;
        public double amt_mod_hght;
        public double amt_mod_user3;
        public double amt_mod_user4;
        public double amt_mod_user5;
    }

    [Serializable]
    public class cfs_ppa3_data
    {
        public ManualEditAction act;
        public double start_x;
        public double start_y;
        public double end_x;
        public double end_y;
        public SnapToData snap_to_data;
        public string status;
        public ManualActionDataSource data_source;
        public int ChannelNo;
    }

    /// <summary>
    /// The example's ss command reads this table and prints the cfs_ss_data built from it. Zero
    /// doubles and zero enums in these rows are left out of its dumps.
    /// </summary>
    [Serializable]
    public class cfs_ppa_data
    {
        public double start_x;
        public double end_x;
        public int start_trend;
        public int end_trend;
        public double start_thresh;
        public double end_thresh;
        public double shld_sens;
        public double skim_sens;
        public double skim_curv;
        public IntegrationSuppress suppress;
        public bool negative;
        public IntegrationFit fit_start;
        public IntegrationFit fit_end;
        public IntegrationFit fit_valleys;
        public IntegrationFit fit_maxima;
        public bool force_base;
        public StatsToCalculateFlags stats_to_calc;
        public int sg_poly;
        public int sg_num_pts;
        public int integ_type;
        public double max_fit_lo;
        public double width_fit_lo;
        public double width_fit_hi;
        public double tail_factor_lo;
        public double tail_factor_hi;
        public double moment_hi;
        public double tail_factor_pos;
        public double asymm_ratio_pos;
        public double void_vol_time;
        public double reject_hght;
        public double reject_width;
        public double reject_area;
        public IntegrationSkimType skim_type;
        public SystemSuitabilityType body_id;
        public SystemSuitabilityVoidVolumeTime vv_time_type;
        public double res_ratio_const;
        public double col_eff_const;
        public SystemSuitabilityWidthType width_type;
        public double col_length;
        public bool default_tick;
        public int bunch_size;
        public SystemSuitabilityResolutionPeakType res_pk_type;
        public int channel_no;
    }

    [Serializable]
    public class cfs_scm_data
    {
        public bool inj_sub;
        public bool inj_integ;
        public bool inj_ident;
        public bool inj_cal;
        public bool inj_quant;
        public bool inj_rept;
        public bool inj_exp;
        public bool ana_cal;
        public bool ana_quant;
        public bool ana_rept;
        public bool ana_exp;
        public bool inj_specproc;
    }

    [Serializable]
    public class cfs_sqcst_data
    {
        public int pk_no;
        public string pk_name;
        public string curve_type_str;
        public CurveFitType curve_type;
        public bool force_thro_origin;
        public CalibrationBaseEnum cal_base;
        public string coeff_eq;
        public int num_coeffs;
        /// <summary>
        /// The coefficients are declared from coeff6 down to coeff0, so dumps in declaration order
        /// list the highest index first.
        /// </summary>
        public double coeff6;
        public double coeff5;
        public double coeff4;
        public double coeff3;
        public double coeff2;
        public double coeff1;
        public double coeff0;
        public double coeff_of_det;
        public double std_error;
    }

    [Serializable]
    public class cfs_std_data
    {
        public string std_id;
    }

    [Serializable]
    public class cfs_vhist_data
    {
        /// <summary>
        /// Added (0) is the default value of this enum.
        /// </summary>
        public enum HistoryChangeType
        {
            Added = 0,
            Modified = 1,
            Deleted = 2,
        }
        
        /// <summary>The change as words ("Modified"), or its number when it has no name.</summary>
        public string GetChangeDisplayName(HistoryChangeType change)
        {
            // For example, (HistoryChangeType)1 gives "Modified" and (HistoryChangeType)7 gives
            // "7". The invariant culture keeps the number free of culture-specific formatting.
            return Enum.IsDefined(typeof(HistoryChangeType), change) ? change.ToString() : ((int)change).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        public DateTime Date;
        public string Who;
        public string From;
        /// <summary>
        /// Change is a plain int, not HistoryChangeType, so cast it, as in
        /// (HistoryChangeType)Change, before calling GetChangeDisplayName.
        /// </summary>
        public int Change;
        /// <summary>
        /// TableId is a string here, while cfs_exdd_data, cfs_exdi_data and cfs_field_data hold it
        /// as a uint.
        /// </summary>
        public string TableId;
        public uint Row;
        public uint ToRow;
        public string Field;
        public string NewValue;
        public string OldValue;
        public string TransUserName;
        public string TransDataId;
        public bool UserField;
        public string Description;
        public string MethodId;
    }

    [Serializable]
    public class cfs_vsam_data
    {
        /// <summary>
        /// Starts as an empty dictionary, so a new row never has it null and keys can be added
        /// without a check. Describe skips it while it is empty.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> UserFields = new System.Collections.Generic.Dictionary<string, string>();
        public int sam_no;
        /// <summary>
        /// sam_type, acq_status and reinject are plain numbers here, while cfs_inj_data holds them
        /// as GlobalSampleType, AcquisitionState and IRCReinjectType. Copying between the two needs
        /// a cast.
        /// </summary>
        public int sam_type;
        public double sam_conc;
        public int num_inj;
        public string sam_name;
        public ResponseFactorUpdateMode rf_update_mode;
        public double inj_vol;
        public RTUpdateModeType rt_update_mode;
        public double sup1;
        public double sup2;
        public int bad_inj_mask;
        public StandardPatternType std_pattern_type;
        public string sam_id;
        public string bot_id;
        public string mth_id;
        public string std_id;
        public string grade_name;
        public uint acq_status;
        public string lims_id;
        public double sup3;
        public double sup4;
        public double sup5;
        /// <summary>
        /// There are ten fixed slots, istd_conc1 to istd_conc10, and no array, so going over them
        /// means naming each one.
        /// </summary>
        public double istd_conc1;
        public double istd_conc2;
        public double istd_conc3;
        public double istd_conc4;
        public double istd_conc5;
        public double istd_conc6;
        public double istd_conc7;
        public double istd_conc8;
        public double istd_conc9;
        public double istd_conc10;
        public string blank_di;
        public string user_sam_type;
        public string sut1;
        public string sut2;
        public string sut3;
        public double acq_time;
        public string instr_mth_id;
        public string integ_mth_id;
        public string calib_mth_id;
        public string rept_file;
        public string chrom_label;
        public int injector_id;
        public string action_set;
        public int reinject;
        public int reinject_count;
    }

    /// <summary>
    /// The integration fields here have the same names and types as in cfs_ppa_data. ce_correction
    /// has no counterpart there.
    /// </summary>
    [Serializable]
    public class cfs_vtic_data
    {
        public double start_thresh;
        public double end_thresh;
        public int start_trend;
        public int end_trend;
        public int bunch_size;
        public IntegrationSkimType skim_type;
        public double skim_sens;
        public double skim_curv;
        public double shld_sens;
        public IntegrationSuppress suppress;
        public double reject_width;
        public double reject_area;
        public double reject_hght;
        public bool negative;
        public bool force_base;
        public IntegrationFit fit_maxima;
        public IntegrationFit fit_valleys;
        public int channel_no;
        public bool ce_correction;
    }

    [Serializable]
    public class cfs_vtie_data
    {
        public double tie_time;
        public IntegrationEventType tie_event;
        public IntegrationEventState tie_state;
        public double tie_value;
        public int channel_no;
    }

    [Serializable]
    public class cfs_wbmth_data
    {
        public MethodScope InstrMthScope;
        public MethodType InstrMthType;
        public string InstrMthId;
        public MethodScope IntegMthScope;
        public MethodType IntegMthType;
        public string IntegMthId;
        public MethodScope CalibMthScope;
        public MethodType CalibMthType;
        public string CalibMthId;
        public MethodScope ReptMthScope;
        public int ActiveInletId;
    }

    /// <summary>System-suitability parameters of a peak processing method.</summary>
    [Serializable]
    public class cfs_ss_data
    {
        /// <summary>
        /// Fields sharing a name with cfs_ppa_data also share its type. calculate and ss_type have
        /// no counterpart there.
        /// </summary>
        public StatsToCalculateFlags stats_to_calc;
        public double max_fit_lo;
        public double width_fit_lo;
        public double width_fit_hi;
        public double tail_factor_lo;
        public double tail_factor_hi;
        public double moment_hi;
        public double tail_factor_pos;
        public double asymm_ratio_pos;
        public double void_vol_time;
        public SystemSuitabilityType body_id;
        public SystemSuitabilityVoidVolumeTime vv_time_type;
        public double res_ratio_const;
        public double col_eff_const;
        public SystemSuitabilityWidthType width_type;
        public double col_length;
        public bool default_tick;
        public SystemSuitabilityResolutionPeakType res_pk_type;
        public bool calculate;
        public SystemSuitabilityType ss_type;

        /// <summary>
        /// All twenty fields are set by position, and many neighbouring parameters are doubles, so
        /// swapping two arguments still compiles. Named arguments guard against that. With no
        /// parameterless constructor, serializers that need one, such as XmlSerializer, cannot
        /// create this type; BinaryFormatter does not need one.
        /// </summary>
        public cfs_ss_data(StatsToCalculateFlags statsToCalc, double maxFitLo, double widthFitLo, double widthFitHi,
            double tailFactorLo, double tailFactorHi, double momentHi, double tailFactorPos, double asymmRatioPos,
            double voidVolTime, SystemSuitabilityType bodyId, SystemSuitabilityVoidVolumeTime vvTimeType,
            double resRatioConst, double colEffConst, SystemSuitabilityWidthType widthType, double colLength,
            bool defaultTick, SystemSuitabilityResolutionPeakType resPkType, bool calculate, SystemSuitabilityType ssType)
        {
            stats_to_calc = statsToCalc; max_fit_lo = maxFitLo; width_fit_lo = widthFitLo; width_fit_hi = widthFitHi;
            tail_factor_lo = tailFactorLo; tail_factor_hi = tailFactorHi; moment_hi = momentHi;
            tail_factor_pos = tailFactorPos; asymm_ratio_pos = asymmRatioPos; void_vol_time = voidVolTime;
            body_id = bodyId; vv_time_type = vvTimeType; res_ratio_const = resRatioConst; col_eff_const = colEffConst;
            width_type = widthType; col_length = colLength; default_tick = defaultTick; res_pk_type = resPkType;
            this.calculate = calculate; ss_type = ssType;
        }
    }

    /// <summary>
    /// This enum and the others without members still hold any int a reader stores. ToString gives
    /// the number, and Enum.IsDefined is false for every value.
    /// </summary>
    public enum AcquisitionState
    {
    }

    public enum RawDataProvider
    {
    }

    public enum SnapToData
    {
        /// <summary>
        /// Disabled is 0, so a new cfs_ppa3_data row has snap_to_data off until set.
        /// </summary>
        Disabled = 0,
        Enabled = 1,
    }

    /// <summary>
    /// This enum shares member names with StandardPatternType but not all values. PARTIAL (1) and
    /// STD_ONLY (2) agree, but GLOBAL is 0 here and 4 there. A numeric cast turns GLOBAL into FULL
    /// and STD_QC (3) into NEAR_ROOF, so convert by name wherever the meaning must carry over.
    /// </summary>
    public enum AtlasStandardPatternType
    {
        GLOBAL = 0,
        PARTIAL = 1,
        STD_ONLY = 2,
        STD_QC = 3,
    }

    public enum CalculatedAmounts
    {
    }

    public enum CalibrationBaseEnum
    {
    }

    public enum CalibrationTypeEnum
    {
    }

    public enum ComponentType
    {
        /// <summary>
        /// UnidentifiedPeak is 0, the value comp_type has in any row not set otherwise.
        /// </summary>
        UnidentifiedPeak = 0,
    }

    public enum GlobalSampleType
    {
    }

    public enum GroupFeaturesValues
    {
    }

    public enum GroupIdentType
    {
    }

    public enum GroupQuantType
    {
    }

    public enum IRCReinjectType
    {
    }

    /// <summary>
    /// STANDARD_RT_WINDOW is 0, the pk_id_mode a new cfs_pidp_data row starts with.
    /// </summary>
    public enum IdentificationPeakIdMode
    {
        STANDARD_RT_WINDOW = 0,
        STD_RT_PLUS_WINDOW = 1,
    }

    public enum IntegrationEventState
    {
    }

    public enum IntegrationEventType
    {
    }

    public enum IntegrationFit
    {
    }

    public enum IntegrationSkimType
    {
    }

    public enum IntegrationSuppress
    {
    }

    public enum InternalStandardRatioType
    {
    }

    public enum ManualActionDataSource
    {
        /// <summary>
        /// ReprocessManualVertices is 0, so it is the data_source of every cfs_ppa3_data row not
        /// set otherwise.
        /// </summary>
        ReprocessManualVertices = 0,
    }

    public enum ManualEditAction
    {
    }

    public enum MethodScope
    {
    }

    public enum MethodType
    {
    }

    public enum PeakFeaturesValues
    {
    }

    public enum QuantWarningValues
    {
    }

    public enum RTUpdateModeType
    {
    }

    public enum ResponseFactorMode
    {
    }

    public enum ResponseFactorUpdateMode
    {
    }

    /// <summary>
    /// FULL (0) is the starting std_pattern_type in cfs_inj_data and cfs_vsam_data. Its numbering
    /// differs from AtlasStandardPatternType.
    /// </summary>
    public enum StandardPatternType
    {
        FULL = 0,
        PARTIAL = 1,
        STD_ONLY = 2,
        NEAR_ROOF = 3,
        GLOBAL = 4,
    }

    public enum StandardSequenceType
    {
    }

    /// <summary>
    /// This enum has neither members nor [Flags], so a combined value prints as one number, e.g.
    /// "5", not as a list of names.
    /// </summary>
    public enum StatsToCalculateFlags
    {
    }

    public enum SystemSuitabilityResolutionPeakType
    {
    }

    /// <summary>
    /// SystemSuitabilityType types both body_id and ss_type in cfs_ss_data.
    /// </summary>
    public enum SystemSuitabilityType
    {
    }

    public enum SystemSuitabilityVoidVolumeTime
    {
    }

    public enum SystemSuitabilityWidthType
    {
    }

    public enum XdbUnit
    {
    }

}
