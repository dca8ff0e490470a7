using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// PKG (peak group) data type object.
    /// Contains all the PKG data passed to the data source from a Unit processor, with typed access to various results members.
    /// </summary>
    [Serializable]
    class PKGData : cfs_pkg_data
    {
        /// <summary>
        /// Read the specified PKG datafile (which can be in ASCII, XML or DB format), storing its contents within the PKGTable currently being populated.
        /// </summary>
        /// <param name="pkgRset">the pkgRset node containing the data to be read
        /// </param>
        public void ReadValues(XmlNode pkgRset)
        {
            // Each child is one field: its first attribute holds the name and its inner text holds
            // the value. Fields are applied in document order, so a repeated name keeps the last
            // value.
            XmlNodeList NodeField = pkgRset.ChildNodes;
            IEnumerator FieldItr = NodeField.GetEnumerator();

            FieldItr.Reset();

            while (FieldItr.MoveNext())
            {
                var fieldValue = (FieldItr.Current as XmlNode).InnerText;
                // Every child must carry an attribute. A text or comment child has none, and
                // indexing it throws out of this method.
                var fieldName = (FieldItr.Current as XmlNode).Attributes[0].Value;
                
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Matching ignores case under the current culture. Unlisted names are ignored and
            // leave the field unchanged.
            switch (fieldName.ToLower())
            {
                case "gp_no":
                    gp_no = StringConverter.SetIntValue(fieldValue);
                    return;
                case "gp_left_x":
                    gp_left_x = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "gp_left_y":
                    gp_left_y = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "gp_right_x":
                    gp_right_x = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "gp_right_y":
                    gp_right_y = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "pk_gp_curv":
                    pk_gp_curv = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "features":
                    // Empty or non-numeric text gives 0, since TryParse writes 0 on failure. The
                    // cast does no range check, so "5" becomes (GroupFeaturesValues)5 whether or
                    // not that member exists.
                    int featureNum = 0;
                    if (fieldValue.Length > 0)
                    {
                        Int32.TryParse(fieldValue, out featureNum);
                    }
                    features = (GroupFeaturesValues)featureNum;
                    return;
                case "start_pk":
                    start_pk = StringConverter.SetIntValue(fieldValue);
                    return;
                case "end_pk":
                    end_pk = StringConverter.SetIntValue(fieldValue);
                    return;
                case "curv_left_x":
                    curv_left_x = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "curv_left_y":
                    curv_left_y = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "curv_right_x":
                    curv_right_x = StringConverter.SetDoubleValue(fieldValue);
                    return;
                case "curv_right_y":
                    curv_right_y = StringConverter.SetDoubleValue(fieldValue);
                    return;
            }
        }

        /// <summary>
        /// Writes this row as a CSV line, with a header line first when writeHeader is true.
        /// Returns false once the header is written, so passing the result into the next call emits
        /// the header only before the first row. Exceptions are printed and not rethrown.
        /// </summary>
        public bool WriteValues(StreamWriter strmWrite, bool writeHeader)
        {
            var _writeHeader = writeHeader;
            try
            {
                string writeStr;
                if (writeHeader)
                {
                    // Need header line
                    writeStr = "gp_no,";
                    // Column order must match the value order below.
                    writeStr += "gp_left_x,";
                    writeStr += "gp_left_y,";
                    writeStr += "gp_right_x,";
                    writeStr += "gp_right_y,";
                    writeStr += "pk_gp_curv,";
                    writeStr += "features,";
                    writeStr += "start_pk,";
                    writeStr += "end_pk,";
                    writeStr += "curv_left_x,";
                    writeStr += "curv_left_y,";
                    writeStr += "curv_right_x,";
                    writeStr += "curv_right_y";
                    strmWrite.WriteLine(writeStr);
                    _writeHeader = false;
                }
                writeStr = gp_no.ToString() + ",";
                writeStr += gp_left_x.ToString(CultureInfo.InvariantCulture) + ",";
                writeStr += gp_left_y.ToString(CultureInfo.InvariantCulture) + ",";
                writeStr += gp_right_x.ToString(CultureInfo.InvariantCulture) + ",";
                writeStr += gp_right_y.ToString(CultureInfo.InvariantCulture) + ",";
                writeStr += pk_gp_curv.ToString(CultureInfo.InvariantCulture) + ",";
                // Writes the enum's text form: the member name when one matches, otherwise the
                // number.
                writeStr += features.ToString() + ",";
                writeStr += start_pk.ToString() + ",";
                writeStr += end_pk.ToString() + ",";
                writeStr += curv_left_x.ToString(CultureInfo.InvariantCulture) + ",";
                writeStr += curv_left_y.ToString(CultureInfo.InvariantCulture) + ",";
                writeStr += curv_right_x.ToString(CultureInfo.InvariantCulture) + ",";
                writeStr += curv_right_y.ToString(CultureInfo.InvariantCulture);
                strmWrite.WriteLine(writeStr);
            }
            catch (Exception ex)
            {
                Console.Write(ex); // Mainly to suppress compiler warnings
            }
            return _writeHeader;
        }
    }

    /// <summary>
    /// PKG (peak group) table object used in ADR. Contains various members (all in an array), 
    /// with specific methods for populating the table and access to attributes of the table.
    /// </summary>
    class ADR_PKGTable : GenericTable
    {
        public PKGData current = new PKGData();


        /// <summary>
        /// Extract the table array. This involves a complete copy of data within the array container, so it can be expensive if the
        /// are many rows in the table. It is recommended strongly that the indexed properties be the preferred method to access array fields.
        /// </summary>
        /// <returns>cfs_pkg_data[] - the PKG table array extracted</returns>
        public cfs_pkg_data[] GetArray()
        {
            // Length equals the current row count, so an empty table gives an empty array.
            cfs_pkg_data[] array = new cfs_pkg_data[this.Rows.Count];
            this.Rows.CopyTo(array);
            return array;
        }

        /// <summary>
        /// Set the current element to the current row of the table
        /// </summary>
        protected override void CallReadValues()
        {
            // CurrentRow must index an existing PKGData row. current then refers to that row
            // object itself, so changes made through it affect the table.
            current = (PKGData)Rows[CurrentRow];
        }

        ///<summary>
        /// Call default Generic<br/>
        /// Override/Collection the readValues() method on the nodelist. 
        /// The record is data node wise/Level wise
        /// Call the GetRow() and readValue() method
        /// </summary>
        protected override void CallPopulateArray()
        {
            // One PKGData per row node, in node order, appended after any rows already present.
            int totalRows = RowNodes.Count;
            if (totalRows > 0)
            {
                for (int i = 0; i < totalRows; i++)
                {
                    var newRow = new PKGData();
                    newRow.ReadValues(RowNodes[i]);
                    Rows.Add(newRow);
                }
            }
        }

    }

    /// <summary>
    /// PKG (peak group) temporary table object.
    /// Contains an instance of PKGTable (which supports multiple rows) and an instance of PKGData, 
    /// which supports a single (non-conforming) row.
    /// </summary>
    class PKGTempTable : ADR_PKGTable
    {
        public cfs_pkg_data TRset = new cfs_pkg_data();

    } // end struct PKGTempTable
}
