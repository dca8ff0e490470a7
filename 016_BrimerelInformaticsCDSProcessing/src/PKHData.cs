/*
 * Fills one PKH record from an XML node: each child element carries a field name in its first
 * attribute and the value as its inner text. ReadValues walks the children in document order and
 * hands each name and value pair to WriteValueToRow. WriteValueToRow matches the name without
 * regard to case and stores the value in the matching inherited property. Numbers and dates are
 * converted through StringConverter, and identifier and method fields are kept as raw text.
 */
using System;
using System.Linq;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// PKH data type object.
    /// Contains all the PKH data passed to the data source from a Unit processor, with typed access to various results members.
    /// </summary>
    class PKHData : cfs_pkh_data, INodeReader
    {
        /// <summary>
        /// Write the data from the specified PKH node to the PKHData structure in memory.
        /// </summary>
        /// <param name="node">the node containing the data to be read</param>
        public void ReadValues(XmlNode node)
        {
            XmlNodeList NodeField = node.ChildNodes;
            // Children are handled in document order, so if a field name appears twice, the later
            // child's value overwrites the earlier one.
            foreach (XmlNode child in NodeField)
            {
                // Non-element children such as text or comment nodes have null Attributes, and
                // elements with no attributes have a count of zero; both are skipped so that
                // Attributes[0] cannot throw.
                if (child.Attributes != null && child.Attributes.Count >= 1) //If condition with child.Attributes not NULL
                {
                    var fieldValue = child.InnerText;
                    // Only the first attribute is used as the field name, whatever that attribute
                    // is called; any further attributes on the child are ignored.
                    var fieldName = child.Attributes[0].Value;

                    WriteValueToRow(fieldName, fieldValue);
                }
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Upper-casing with the invariant culture makes the match case-insensitive and
            // culture-independent, so "pk_area_tot" and "Pk_Area_Tot" both reach the PK_AREA_TOT
            // case.
            switch (fieldName.ToUpperInvariant())
            {

                // Each case assigns one property and returns; a name with no matching case falls
                // out of the switch and leaves the record unchanged.
                case "PK_AREA_TOT":
                    PkAreaTot = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "PK_HGHT_TOT":
                    PkHghtTot = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "NUM_PKS":
                    NumPks = StringConverter.SetIntValue(fieldValue);
                    return;
                // The five date fields are all parsed by the same StringConverter.SetDateTimeValue
                // call.
                case "PROC_DATE":
                    ProcDate = StringConverter.SetDateTimeValue(fieldValue);
                    return;
                case "PK_PROC_DATE":
                    PkProcDate = StringConverter.SetDateTimeValue(fieldValue);
                    return;
                case "PK_IDENT_DATE":
                    PkIdentDate = StringConverter.SetDateTimeValue(fieldValue);
                    return;
                case "PK_CAL_DATE":
                    PkCalDate = StringConverter.SetDateTimeValue(fieldValue);
                    return;
                case "PK_QUANT_DATE":
                    PkQuantDate = StringConverter.SetDateTimeValue(fieldValue);
                    return;
                case "VOID_VOL_TIME":
                    VoidVolTime = StringConverter.SetDoubleValue(fieldValue);
                    return;
                // User and system identifiers are stored exactly as read, with no trimming, so any
                // whitespace in the inner text is kept.
                case "USER_ID":
                    UserID = fieldValue;
                    return;
                case "SYS_ID":
                    SysID = fieldValue;
                    return;
                case "PK_PROC_USER_ID":
                    PkProcUserID = fieldValue;
                    return;
                case "PK_PROC_SYS_ID":
                    PkProcSysID = fieldValue;
                    return;
                case "PK_IDENT_USER_ID":
                    PkIdentUserID = fieldValue;
                    return;
                case "PK_IDENT_SYS_ID":
                    PkIdentSysID = fieldValue;
                    return;
                case "PK_CAL_USER_ID":
                    PkCalUserID = fieldValue;
                    return;
                case "PK_CAL_SYS_ID":
                    PkCalSysID = fieldValue;
                    return;
                case "PK_QUANT_USER_ID":
                    PkQuantUserID = fieldValue;
                    return;
                case "PK_QUANT_SYS_ID":
                    PkQuantSysID = fieldValue;
                    return;
                // The method fields are likewise kept as raw strings.
                case "MTH_DI":
                    MthDi = fieldValue;
                    return;
                case "PK_PROC_MTH_DI":
                    PkProcMthDi = fieldValue;
                    return;
                case "PK_IDENT_MTH_DI":
                    PkIdentMthDi = fieldValue;
                    return;
                case "PK_CAL_MTH_DI":
                    PkCalMthDi = fieldValue;
                    return;
                case "PK_QUANT_MTH_DI":
                    PkQuantMthDi = fieldValue;
                    return;
            }
        }
    }
}
