/*
 * Loads sample rows from an XML result set into VSAMData records. ADR_VSAMTable.CallPopulateArray
 * creates one VSAMData per row node and calls ReadValues. ReadValues passes each child element's
 * first-attribute name and inner text to WriteValueToRow. That method converts the text to the
 * column's type through StringConverter, gives a few columns extra handling, and keeps unlisted
 * columns only when their names start with u_. GetArray returns the loaded rows, and
 * CallReadValues points current at the row at CurrentRow.
 */
using System;
using System.Xml; 
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using System.Collections.Generic;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    [Serializable]
    class VSAMData : cfs_vsam_data
    {
        /// <summary>
        /// Visits the row's child nodes in document order. There is no try here, so a conversion
        /// failure in WriteValueToRow propagates to the caller.
        /// </summary>
        public void ReadValues(XmlNode vsamRset)
        {
            XmlNodeList childNodes = vsamRset.ChildNodes;
            System.Collections.IEnumerator i = childNodes.GetEnumerator();
            i.Reset();
            while (i.MoveNext())
            {
                string fieldValue = (i.Current as XmlNode).InnerText;
                // A child with no attribute makes this indexer throw.
                string fieldName = (i.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        /// <summary>
        /// Names are lower-cased before matching. If a name appears twice, the later value replaces
        /// the earlier one.
        /// </summary>
        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Make sure we convert everything to lower case.  ODP.NET can return different cases and
            // we do not want to have to deal with that. Hardcode case independence in.
            string lcFieldName = fieldName.ToLower();
            switch (lcFieldName)
            {
                case "sam_no":
                    this.sam_no = StringConverter.SetIntValue(fieldValue);
                    break;
                case "sam_type":
                    this.sam_type = StringConverter.SetIntValue(fieldValue);
                    break;
                case "sam_conc":
                    this.sam_conc = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "num_inj":
                    this.num_inj = StringConverter.SetIntValue(fieldValue);
                    break;
                case "sam_name":
                    this.sam_name = fieldValue;
                    break;
                case "rf_update_mode":

                    // StringConverter reads the text, as for the other integer columns. The enum
                    // cast accepts any integer, whether or not it is a defined member.
                    this.rf_update_mode = (ResponseFactorUpdateMode)StringConverter.SetIntValue(fieldValue);
                    break;
                case "inj_vol":
                    this.inj_vol = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "rt_update_mode":
                    this.rt_update_mode = (RTUpdateModeType)StringConverter.SetIntValue(fieldValue);
                    break;
                case "sup1":
                    this.sup1 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "sup2":
                    this.sup2 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "bad_inj_mask":
                    this.bad_inj_mask = StringConverter.SetIntValue(fieldValue);
                    break;
                case "brack_type":
                   // The brack_type column does not map to a field of that name. Its integer is
                   // read as AtlasStandardPatternType, passed through INJData.CheckBracketType,
                   // and the result is stored in std_pattern_type.
                   AtlasStandardPatternType stdPatternType = (AtlasStandardPatternType)StringConverter.SetIntValue(fieldValue);
                    this.std_pattern_type = INJData.CheckBracketType(stdPatternType);
                    break;
                case "sam_id":
                    this.sam_id = fieldValue;
                    break;
                case "bot_id":
                    this.bot_id = fieldValue;
                    break;
                case "mth_id":
                    this.mth_id = fieldValue;
                    break;
                case "std_id":
                    this.std_id = fieldValue;
                    break;
                case "grade_name":
                    this.grade_name = fieldValue;
                    break;
                case "acq_status":
                    // acq_status is read as an unsigned integer, unlike the other integer columns.
                    this.acq_status = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "lims_id":
                    this.lims_id = fieldValue;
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
                case "istd_conc1":
                    this.istd_conc1 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc2":
                    this.istd_conc2 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc3":
                    this.istd_conc3 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc4":
                    this.istd_conc4 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc5":
                    this.istd_conc5 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc6":
                    this.istd_conc6 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc7":
                    this.istd_conc7 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc8":
                    this.istd_conc8 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc9":
                    this.istd_conc9 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "istd_conc10":
                    this.istd_conc10 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "blank_di":
                    this.blank_di = fieldValue;
                    break;
                case "user_sam_type":
                    this.user_sam_type = fieldValue;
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
                case "acq_time":
                    // The parsed double is replaced by the result of CDSMaths.AdjustBlankValue, so
                    // the field holds that result rather than the raw number.
                    this.acq_time = StringConverter.SetDoubleValue(fieldValue);
                    this.acq_time = CDSMaths.AdjustBlankValue(this.acq_time);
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
                case "rept_file":
                    this.rept_file = fieldValue;
                    break;
                case "chrom_label":
                    this.chrom_label = fieldValue;
                    break;
                case "injector_id":
                    this.injector_id = StringConverter.SetIntValue(fieldValue);
                    break;
                case "action_set":
                    this.action_set = fieldValue;
                    break;
                case "reinject":
                    this.reinject = StringConverter.SetIntValue(fieldValue);
                    break;
                case "reinject_count":
                    this.reinject_count = StringConverter.SetIntValue(fieldValue);
                    break;
                default:
                    // An unlisted column whose name starts with u_ is kept in UserFields under its
                    // upper-cased name, so u_batch is stored as U_BATCH. All other unlisted names
                    // are dropped.
                    if (lcFieldName.StartsWith("u_", StringComparison.OrdinalIgnoreCase))
                    {
                        this.UserFields.Add(lcFieldName.ToUpper(), fieldValue);
                    }
                    break;
            }
        }
    }

    class ADR_VSAMTable : GenericTable
    {
       public  cfs_vsam_data[] GetArray()
         {
            // Returns a new array of the base record type, sized to the current row count. An
            // empty table gives an empty array.
            cfs_vsam_data[] retVal = new cfs_vsam_data[Rows.Count];
            Rows.CopyTo(retVal);

            return retVal;
          }
        /// <summary>
        /// Starts as an empty record so it is not null before any row is selected.
        /// </summary>
        public VSAMData current = new VSAMData();
        protected override void CallReadValues()
        {
            // The cast relies on Rows holding VSAMData objects, which is what CallPopulateArray
            // adds.
            current = (VSAMData)(Rows[CurrentRow]);
        }

        // Loads all of the values in the row nodes into the Rows collection.
        protected override void CallPopulateArray()
        {
            int count = RowNodes.Count;
            if (count > 0)
            {
                // Builds one record per row node, in node order.
                for (int i = 0; i < count; i++)
                {
                    VSAMData rset = new VSAMData();
                    rset.ReadValues(RowNodes[i]);
                    Rows.Add(rset);
                }
            }
        }
    }
}
