/*
 * Turns injection records stored as XML into typed INJData rows and holds them in a table. Each
 * row node's children carry a field name in their first attribute and the value as inner text.
 * ReadValues walks them in order, and WriteValueToRow parses each known name into the matching
 * inherited field and leaves unknown names alone. ADR_INJTable.CallPopulateArray creates one
 * INJData per entry in RowNodes and appends it to Rows, CallReadValues exposes the row at
 * CurrentRow through current, and GetArray hands all rows out as a cfs_inj_data array. Bracket
 * codes are translated from one pattern enum to another before they are stored.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using DataHelpInterop;
using System.IO.Compression;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    #region  Data Classes

    /// <summary>
    /// Row object filled field by field from one XML record; it adds only parsing to the inherited
    /// cfs_inj_data fields, so a field that no child supplies keeps the value the base class gives
    /// it.
    /// </summary>
    [Serializable()]
    internal class INJData : cfs_inj_data
    {
        /// <summary>
        /// Children are read in document order, so if a field name appears twice the later value
        /// wins. Every child must have at least one attribute, because Attributes[0] is read
        /// without a check; the IRCRESULT and LIBSRCHRES readers skip such children instead.
        /// </summary>
        public void ReadValues(System.Xml.XmlNode injRset)
        {
            XmlNodeList childNodes = injRset.ChildNodes;
            System.Collections.IEnumerator myEnumerator = childNodes.GetEnumerator();
            myEnumerator.Reset();
            while (myEnumerator.MoveNext())
            {
                string fieldValue = (myEnumerator.Current as XmlNode).InnerText;
                // Only the first attribute is used as the field name, whatever that attribute is
                // called.
                string fieldName = (myEnumerator.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            switch (fieldName.ToLower())
            {
                default:    // Header Ignored
                    break;
                case "sam_type":
                    // Most enum fields are parsed with Convert.ToInt32, so empty or non-numeric text
                    // throws. A number that is not defined in the enum is stored without a check.
                    this.sam_type = (GlobalSampleType)System.Convert.ToInt32(fieldValue);
                    break;
                case "subtracted":
                    this.subtracted = StringConverter.SetIntValue(fieldValue);
                    break;
                case "inj_vol":
                    this.inj_vol = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "rf_update_mode":
                    this.rf_update_mode = (ResponseFactorUpdateMode)StringConverter.SetIntValue(fieldValue);
                    break;
                case "sam_conc":
                    this.sam_conc = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "std_seq":
                    this.std_seq = (StandardSequenceType)System.Convert.ToInt32(fieldValue);
                    break;
                case "sup1":
                    this.sup1 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "sup2":
                    this.sup2 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "inj_stat":
                    this.inj_stat = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "instr_mth_id":
                    this.instr_mth_id = fieldValue;
                    break;
                case "integ_mth_id":
                    this.integ_mth_id = fieldValue;
                    break;
                case "calib_mth_id":
                    this.calib_mth_id = fieldValue;
                    break;
                case "brack_type":
                    // The XML name brack_type differs from the stored field. The number is first
                    // read as an AtlasStandardPatternType and then converted by CheckBracketType,
                    // so std_pattern_type only ever receives one of that method's five results
                    // here.
                    AtlasStandardPatternType brackType = (AtlasStandardPatternType)StringConverter.SetIntValue(fieldValue);
                    this.std_pattern_type = CheckBracketType(brackType);
                    break;
                case "chrom_label":
                    this.chrom_label = fieldValue;
                    break;
                case "sam_id":
                    this.sam_id = fieldValue;
                    break;
                case "mth_id":
                    this.mth_id = fieldValue;
                    break;
                case "bot_id":
                    this.bot_id = fieldValue;
                    break;
                case "std_id":
                    this.std_id = fieldValue;
                    break;
                case "grade_name":
                    this.grade_name = fieldValue;
                    break;
                case "lims_id":
                    this.lims_id = fieldValue;
                    break;
                case "acq_status":
                    // acq_status is parsed as an unsigned number and narrowed to int before the
                    // enum cast; in an unchecked context a value above int.MaxValue, such as
                    // 4294967295, becomes -1.
                    this.acq_status = (AcquisitionState)(int)StringConverter.SetUIntValue(fieldValue);
                    break;
                case "rept_file":
                    this.rept_file = fieldValue;
                    break;
                case "sam_name":
                    this.sam_name = fieldValue;
                    break;
                case "sut1":
                    this.sut1 = fieldValue;
                    break;
                case "sut2":
                    this.sut2 = fieldValue;
                    break;
                case "sut3":
                    this.sut3 = fieldValue;
                    break;
                case "sup3":
                    this.sup3 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "sup4":
                    this.sup4 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "sup5":
                    this.sup5 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "det_no":
                    this.det_no = StringConverter.SetIntValue(fieldValue);
                    break;
                case "inj_no":
                    this.inj_no = StringConverter.SetIntValue(fieldValue);
                    break;
                case "rt_update_mode":
                    this.rt_update_mode = (RTUpdateModeType)StringConverter.SetIntValue(fieldValue);
                    break;
                case "blank_di":
                    this.blank_di = fieldValue;
                    break;
                case "user_sam_type":
                    this.user_sam_type = fieldValue;
                    break;
                case "acq_time":
                    this.acq_time = StringConverter.SetDoubleValue(fieldValue);
                    // The parsed acq_time is passed through CDSMaths.AdjustBlankValue, and the
                    // returned value replaces it; PIDPData treats ret_value the same way.
                    this.acq_time = Brimerel.Informatics.CDS.Processing.CDSMathsUtilities.CDSMaths.AdjustBlankValue(this.acq_time);
                    break;
                case "sam_no":
                    this.sam_no = StringConverter.SetIntValue(fieldValue);
                    break;
                case "sam_inj_no":
                    this.sam_inj_no = StringConverter.SetIntValue(fieldValue);
                    break;
                case "injector_id":
                    this.injector_id = StringConverter.SetIntValue(fieldValue);
                    break;
                case "action_set":
                    this.action_set = fieldValue;
                    break;
                case "reinject":
                    this.reinject = (IRCReinjectType)Convert.ToInt32(fieldValue);
                    break;
                case "reinject_count":
                    this.reinject_count = StringConverter.SetIntValue(fieldValue);
                    break;
            }
        }

		/// <summary>
		/// Maps Atlas bracket codes onto StandardPatternType. PARTIAL, STD_ONLY and GLOBAL keep
		/// their names, and STD_QC becomes NEAR_ROOF. Every other value, including an integer with
		/// no named member, falls to FULL.
		/// </summary>
		public static StandardPatternType CheckBracketType(AtlasStandardPatternType BracketType)
		{
			StandardPatternType checkedBracketType;
			switch (BracketType)
			{
				default:
					checkedBracketType = StandardPatternType.FULL;
					break;
				case AtlasStandardPatternType.PARTIAL:
					checkedBracketType = StandardPatternType.PARTIAL;
					break;
				case AtlasStandardPatternType.STD_ONLY:
					checkedBracketType = StandardPatternType.STD_ONLY;
					break;
				case AtlasStandardPatternType.STD_QC:
					checkedBracketType = StandardPatternType.NEAR_ROOF;
					break;
				case AtlasStandardPatternType.GLOBAL:
					checkedBracketType = StandardPatternType.GLOBAL;
					break;
			}
			return checkedBracketType;
		}
	}

    #endregion Data Classes

    #region Data Tables

    /// <summary>
    /// Table of INJData rows built from the RowNodes, Rows and CurrentRow it inherits from
    /// GenericTable.
    /// </summary>
    internal class ADR_INJTable : GenericTable
    {
        /// <summary>
        /// Copies the row references into a new array sized to Rows.Count. Rows added later are not
        /// in the array, but edits to a returned row change the stored row. An empty table gives a
        /// zero-length array.
        /// </summary>
        public cfs_inj_data[] GetArray()
        {
            cfs_inj_data[] myData = new cfs_inj_data[this.Rows.Count];
            this.Rows.CopyTo(myData);
            return (myData);
        }

        /// <summary>
        /// current is set to the stored row itself, not to a copy; the as cast leaves current null
        /// if that row is not an INJData.
        /// </summary>
        protected override void CallReadValues()
        {
            current = (Rows[CurrentRow] as INJData);
        }

        /// <summary>
        /// Rows is appended to and not cleared, so running this twice on the same RowNodes stores
        /// every record twice; rows keep the order of RowNodes.
        /// </summary>
        protected override void CallPopulateArray()
        {
            int ChildNodeCount = RowNodes.Count;
            if (ChildNodeCount > 0)
            {
                for (int i = 0; i < ChildNodeCount; i++)
                {
                    INJData myData = new INJData();
                    myData.ReadValues(RowNodes[i]);
                    Rows.Add(myData);
                }
            }
        }

        /// <summary>
        /// Starts as an empty INJData so that current is not null before any row has been selected.
        /// </summary>
        public INJData current = new INJData();
    }

    #endregion Data Tables
}
