using System;
using System.Xml;

using System.Collections;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;

namespace Brimerel.Informatics.CDS.Core.DataSetMgr
{
    /// <summary>
    /// Special class for converting GIDG results XML nodes to local variables and properties.
    /// Prevents default behaviour where XML is read directly to XML
    /// </summary>
    [Serializable()]
    internal class GIDGData : Brimerel.Informatics.CDS.Processing.CDSDataDefinitions.cfs_gidg_data
    {
        #region Public Methods
        /// <summary>
        /// Each child node of the row is one column: its first attribute gives the column name and
        /// its inner text gives the value. Attributes[0] is read without a check, so every child
        /// must carry at least one attribute.
        /// </summary>
        public void ReadValues(System.Xml.XmlNode gidmRset)
        {
            XmlNodeList childRowNodes = gidmRset.ChildNodes;
            System.Collections.IEnumerator childNodes = childRowNodes.GetEnumerator();
            childNodes.Reset();

            while (childNodes.MoveNext())
            {//current
                string value = (childNodes.Current as System.Xml.XmlNode).InnerText;
                string columnName = (childNodes.Current as System.Xml.XmlNode).Attributes[0].Value;
                WriteValueToRow(columnName, value);
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// The workhorse of this class
        /// Inserts the value into the relavant field of the minimal definition defined in DataDefinitions.cs
        /// Nothing else is known about the structure of the data
        /// </summary>
        /// <param name="fieldName">the data/column field name in the XML node</param>
        /// <param name="fieldValue">the value relating to thie field</param>
        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Names are lowered before matching, so GP_NAME and gp_name both fill GpName. Unknown
            // names fall through and are ignored. A column that appears twice keeps its later
            // value.
            string inStr = fieldName.ToLower();

            switch (inStr)
            {
                case "gp_name": base.GpName = fieldValue;
                    break;
                // Amount and height columns are parsed as doubles. The warning columns further
                // down are parsed as unsigned integers.
                case "area": base.Area = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "tot_pk_hght": base.TotPkHght = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_abs_hght": base.AmtAbsHght = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_pc_hght": base.AmtPcHght = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_norm_hght": base.AmtNormHght = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_mod_hght": base.AmtModHght = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_abs_area": base.AmtAbsArea = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_pc_area": base.AmtPcArea = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_norm_area": base.AmtNormArea = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_mod_area": base.AmtModArea = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "quant_warn_hght": base.QuantWarnHght = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "quant_warn_area": base.QuantWarnArea = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "reject_flag":
                    break;
                case "amt_grp_norm_area": base.AmtGrpNormArea = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_grp_norm_hght": base.AmtGrpNormHght = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "user_eq_warn": base.UserEqWarn = StringConverter.SetUIntValue(fieldValue);
                    break;
                case "amt_mod_user3": base.AmtModUser3 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_mod_user4": base.AmtModUser4 = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "amt_mod_user5": base.AmtModUser5 = StringConverter.SetDoubleValue(fieldValue);
                    break;
            }
        }
        #endregion
    }//end GIDGData
}//end namespace
