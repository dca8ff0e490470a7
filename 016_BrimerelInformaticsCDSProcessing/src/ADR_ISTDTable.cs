/*
 * Reads internal-standard records from XML into ISTDData rows and gathers them in ADR_ISTDTable.
 * It uses the same name-attribute and inner-text layout, and the same populate, select and copy
 * steps, as the injection table. Only the sample number, peak name and peak concentration are
 * kept.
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

    [Serializable()]
    internal class ISTDData : cfs_istd_data
    {
        /// <summary>
        /// Every child must carry at least one attribute, because Attributes[0] is read unchecked.
        /// </summary>
        public void ReadValues(System.Xml.XmlNode istdRset)
        {
            XmlNodeList childNodes = istdRset.ChildNodes;
            System.Collections.IEnumerator myEnumerator = childNodes.GetEnumerator();
            myEnumerator.Reset();
            while (myEnumerator.MoveNext())
            {
                string fieldValue = (myEnumerator.Current as XmlNode).InnerText;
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
                // The XML name sam_no is stored in sample_number, not in a field named after it.
                case "sam_no":
                    this.sample_number = StringConverter.SetIntValue(fieldValue); break;
                case "pk_name":
                    this.pk_name = fieldValue; break;
                case "pk_conc":
                    this.pk_conc = StringConverter.SetDoubleValue(fieldValue); break;
            }
        }
    }

    #endregion Data Classes

    #region Data Tables

    internal class ADR_ISTDTable : GenericTable
    {
        /// <summary>
        /// Returns a new array holding the same row objects; zero rows give an empty array.
        /// </summary>
        public cfs_istd_data[] GetArray()
        {
            cfs_istd_data[] myData = new cfs_istd_data[this.Rows.Count];
            this.Rows.CopyTo(myData);
            return (myData);
        }
        protected override void CallReadValues()
        {
            current = (Rows[CurrentRow] as ISTDData);
        }

        /// <summary>
        /// Appends one ISTDData per row node without clearing Rows first.
        /// </summary>
        protected override void CallPopulateArray()
        {
            int ChildNodeCount = RowNodes.Count;
            if (ChildNodeCount > 0)
            {
                for (int i = 0; i < ChildNodeCount; i++)
                {
                    ISTDData myData = new ISTDData();
                    myData.ReadValues(RowNodes[i]);
                    Rows.Add(myData);
                }
            }
        }
        /// <summary>
        /// Holds an empty row until a row is selected; after that it refers to the stored row.
        /// </summary>
        public ISTDData current = new ISTDData();
    }

    #endregion Data Tables
}
