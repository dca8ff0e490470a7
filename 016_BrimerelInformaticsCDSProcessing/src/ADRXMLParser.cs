/*
 * Turns XML result-set rows into typed records for quant method standard curves, standards,
 * channels and audit events, and writes curve, channel and audit rows back out as CSV lines. Each
 * table class walks its RowNodes and builds one row object per node. Each row object reads the
 * node's child elements, taking a child's first attribute as the column name and its inner text as
 * the value, and stores it through a switch on that name. The StringConverter extension methods
 * turn the text into numbers, booleans and times for those switches, and most unparseable input
 * becomes a default value. The CSV writers take a header flag and return one, so a caller can
 * write a single header before a run of rows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Xml;
using Brimerel.DataImport.Utilities;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;
using System.Globalization;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// cfs quant method standard curve  
    /// </summary>
    [Serializable]
    class SQCSTData : cfs_sqcst_data
    {
        /// <summary>
        /// Fills this row from one result-set row node. Each child element is one column: its first
        /// attribute holds the column name and its inner text holds the value, and both go to
        /// WriteValueToRow. Children are handled in document order, so if a column name appears
        /// twice the later value wins. Every child is expected to carry at least one attribute.
        /// </summary>
        public void ReadValues(System.Xml.XmlNode sqcstRset)
        {
            XmlNodeList col = sqcstRset.ChildNodes;
            System.Collections.IEnumerator ienumRows = col.GetEnumerator();
            // Reset puts the enumerator before the first child, where a new enumerator already
            // starts, so the first MoveNext yields the first column.
            ienumRows.Reset();

            while (ienumRows.MoveNext())
            {
                string columnValue = (ienumRows.Current as XmlNode).InnerText;
                // read elements
                string attributeValue = (ienumRows.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(attributeValue, columnValue);
            }
        }
        /// <summary>
        /// Stores one column value in the matching inherited field. The name is lowercased first,
        /// so "PK_NO" and "pk_no" both match. Names that no case matches are ignored, and the field
        /// keeps its current value. Numeric text goes through StringConverter, so bad input becomes
        /// 0, false or NaN, except in the two enum columns.
        /// </summary>
        void WriteValueToRow(string fieldName, string fieldValue)
        {
            string fieldNameToLower = fieldName.ToLower();
            switch (fieldNameToLower)
            {
                case "pk_no":
                    {
                        pk_no = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "pk_name":
                    {
                        pk_name = fieldValue;
                        break;
                    }
                case "curve_type_str":
                    {
                        curve_type_str = fieldValue;
                        break;
                    }
                case "curve_type":
                    {
                        // Unlike the StringConverter calls, Convert.ToInt32 throws on empty or
                        // non-numeric text such as "" or "2.0", and that exception passes out of
                        // ReadValues. A number with no named enum member is still stored as that
                        // number.
                        curve_type = (CurveFitType)System.Convert.ToInt32(fieldValue);
                        break;
                    }
                case "force_thro_origin":
                    {
                        // SetBoolValue treats only a positive integer as true: "1" gives true,
                        // while "0", "-1" and "true" all give false.
                        force_thro_origin = StringConverter.SetBoolValue(fieldValue);
                        break;
                    }
                case "cal_base":
                    {
                        cal_base = (CalibrationBaseEnum)System.Convert.ToInt32(fieldValue);
                        break;
                    }
                case "coeff_eq":
                    {
                        coeff_eq = fieldValue;
                        break;
                    }
                case "num_coeffs":
                    {
                        num_coeffs = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "coeff6":
                    {
                        coeff6 = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "coeff5":
                    {
                        coeff5 = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "coeff4":
                    {
                        coeff4 = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "coeff3":
                    {
                        coeff3 = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "coeff2":
                    {
                        coeff2 = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "coeff1":
                    {
                        coeff1 = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "coeff0":
                    {
                        coeff0 = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "coeff_of_det":
                    {
                        coeff_of_det = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "std_error":
                    {
                        std_error = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
            }
        }
        /// <summary>
        /// Appends this row to a CSV stream, preceded by a header line when writeHeader is true. It
        /// returns the flag to pass with the next row: false once the header is written, otherwise
        /// the value passed in. A caller that feeds the result back in therefore writes the header
        /// once for a whole table. Every header and data line ends with a trailing comma. An
        /// exception is written to the console rather than rethrown, and the returned flag then
        /// shows whether the header got out before the failure.
        /// </summary>
        public bool WriteValues(System.IO.StreamWriter strmWrite, bool writeHeader)
        {
            bool writeHdr = writeHeader;
            try
            {
                pk_no = pk_no;
                pk_name = pk_name;
                curve_type_str = curve_type_str;
                curve_type = curve_type;
                force_thro_origin = force_thro_origin;
                cal_base = cal_base;
                coeff_eq = coeff_eq;
                num_coeffs = num_coeffs;
                coeff6 = coeff6;
                coeff5 = coeff5;
                coeff4 = coeff4;
                coeff3 = coeff3;
                coeff2 = coeff2;
                coeff1 = coeff1;
                coeff0 = coeff0;
                coeff_of_det = coeff_of_det;
                std_error = std_error;

                string csvRow;
                // The header names the columns in the same order as the data line built below, so
                // any column added to one must be added to the other at the same position.
                if (writeHeader)
                {
                    csvRow = "pk_no,";
                    csvRow += "pk_name,";
                    csvRow += "curve_type_str,";
                    csvRow += "curve_type,";
                    csvRow += "force_thro_origin,";
                    csvRow += "cal_base,";
                    csvRow += "coeff_eq,";
                    csvRow += "num_coeffs,";
                    csvRow += "coeff6,";
                    csvRow += "coeff5,";
                    csvRow += "coeff4,";
                    csvRow += "coeff3,";
                    csvRow += "coeff2,";
                    csvRow += "coeff1,";
                    csvRow += "coeff0,";
                    csvRow += "coeff_of_det,";
                    csvRow += "std_error,";
                    strmWrite.WriteLine(csvRow);
                    writeHdr = false;
                }
                // Text columns are wrapped in double quotes, and numbers and enums are not. Enums
                // go through ToString, which gives the member name, or the number when the value
                // has no named member. Booleans come out as True or False.
                csvRow = pk_no.ToString() + ",";
                csvRow += "\"" + pk_name + "\",";
                csvRow += "\"" + curve_type_str + "\",";
                csvRow += curve_type.ToString() + ",";
                csvRow += force_thro_origin.ToString() + ",";
                csvRow += cal_base.ToString() + ",";
                csvRow += "\"" + coeff_eq + "\",";
                csvRow += num_coeffs.ToString() + ",";
                // Coefficients are written highest first, coeff6 down to coeff0, in the invariant
                // culture's number format. A NaN from a failed read is written as "NaN".
                csvRow += coeff6.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += coeff5.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += coeff4.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += coeff3.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += coeff2.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += coeff1.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += coeff0.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += coeff_of_det.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += std_error.ToString(CultureInfo.InvariantCulture) + ",";
                // The data line is built in full before this single WriteLine, so an exception
                // while formatting writes nothing for the data row.
                strmWrite.WriteLine(csvRow);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }

            return writeHdr;
        }
    }

    /// <summary>
    /// ADR quant method standard curve table
    /// </summary>
    class ADR_SQCSTTable : GenericTable
    {
        /// <summary>
        /// Returns the parsed rows as a typed array sized to Rows.Count, in the order
        /// CallPopulateArray added them. With no rows it returns an empty array.
        /// </summary>
        public cfs_sqcst_data[] GetArray()
        {
            cfs_sqcst_data[] arrayRows = new cfs_sqcst_data[Rows.Count];
            Rows.CopyTo(arrayRows);
            return arrayRows;
        }

        /// <summary>
        /// Read column values from data regionset
        /// </summary>
        protected override void CallReadValues()
        {
            // Makes the row at CurrentRow the current one. The range check is a Debug.Assert,
            // which is compiled only into debug builds.
            Debug.Assert((CurrentRow >= 0) && (CurrentRow < Rows.Count), "ADR_CurrentTable::ReadValues invalid row range");
            // The cast holds because CallPopulateArray adds only SQCSTData objects to Rows.
            current = (SQCSTData)Rows[CurrentRow];
        }

        /// <summary>
        /// Populate current table
        /// </summary>
        protected override void CallPopulateArray()
        {
            // Builds one SQCSTData per node in RowNodes, keeping node order. It expects Rows to be
            // empty on entry, and the assertion flags a repeat call in debug builds. A repeat call
            // would append a second copy of every row.
            Debug.Assert(Rows.Count == 0, "ADR_CurrentTable::PopulateArray arraylist not emtpy");

            int rowCount = RowNodes.Count;
            if (rowCount > 0)
            {
                for (int index = 0; index < rowCount; ++index)
                {
                    SQCSTData row = new SQCSTData();
                    row.ReadValues(RowNodes[index]);
                    Rows.Add(row);
                }
            }
        }

        // current row 
        public SQCSTData current = new SQCSTData();
    }


    /// <summary>
    /// cfs quant method standard   
    /// </summary>
    [Serializable]
    class STDData : cfs_std_data
    {
        /// <summary>
        /// Uses the same column layout as SQCSTData.ReadValues: the first attribute of each child
        /// is the name and its inner text is the value. Only std_id is kept by WriteValueToRow.
        /// </summary>
        public void ReadValues(System.Xml.XmlNode stdRset)
        {
            XmlNodeList col = stdRset.ChildNodes;
            System.Collections.IEnumerator ienumRows = col.GetEnumerator();
            ienumRows.Reset();

            while (ienumRows.MoveNext())
            {
                string columnValue = (ienumRows.Current as XmlNode).InnerText;
                string attributeValue = (ienumRows.Current as XmlNode).Attributes[0].Value;
                // read elements
                WriteValueToRow(attributeValue, columnValue);
            }
        }
        /// <summary>
        /// std_id is stored as raw text with no conversion, so an empty element gives an empty
        /// string. Every other column name falls through the switch and is dropped.
        /// </summary>
        void WriteValueToRow(string fieldName, string fieldValue)
        {
            string fieldNameToLower = fieldName.ToLower();
            switch (fieldNameToLower)
            {
                case "std_id":
                    {
                        std_id = fieldValue;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// ADR quant method standard table
    /// </summary>
    class ADR_STDTable : GenericTable
    {
        /// <summary>
        /// Returns the standards as a cfs_std_data array sized to Rows.Count, in the order they
        /// were read.
        /// </summary>
        public cfs_std_data[] GetArray()
        {
            cfs_std_data[] arrayRows = new cfs_std_data[Rows.Count];
            Rows.CopyTo(arrayRows);
            return arrayRows;
        }

        /// <summary>
        /// Read column values from data regionset
        /// </summary>
        protected override void CallReadValues()
        {
            // Selects the row at CurrentRow. The cast relies on CallPopulateArray having filled
            // Rows only with STDData.
            Debug.Assert((CurrentRow >= 0) && (CurrentRow < Rows.Count), "ADR_CurrentTable::ReadValues invalid row range");
            current = (STDData)Rows[CurrentRow];
        }

        /// <summary>
        /// Populate current table
        /// </summary>
        protected override void CallPopulateArray()
        {
            // Reads one STDData per node in RowNodes. Rows must be empty on entry, or rows from an
            // earlier call stay in front of the new ones.
            Debug.Assert(Rows.Count == 0, "ADR_CurrentTable::PopulateArray arraylist not emtpy");

            int rowCount = RowNodes.Count;
            if (rowCount > 0)
            {
                for (int index = 0; index < rowCount; ++index)
                {
                    STDData row = new STDData();
                    row.ReadValues(RowNodes[index]);
                    Rows.Add(row);
                }
            }
        }

        // current row 
        public STDData current = new STDData();
    }

    /// <summary>
    /// Methods for helping with conversion from string
    /// </summary>
    static class StringConverter
    {
        /// <summary>
        /// Parses with the invariant culture, so "." is the decimal point whatever the machine's
        /// locale: "2.5" gives 2.5. Any parse failure, including "", "abc" or null, returns NaN
        /// instead of throwing, and the CSV writers later print that as "NaN".
        /// </summary>
        public static double SetDoubleValue(this string fieldValue)
        {
            try
            {
                return Double.Parse(fieldValue, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// TryParse sets the out value to 0 when it fails. So "12" gives 12, while "12.0", "" or a
        /// number beyond the Int32 range gives 0. A stored 0 can't be told apart from a failed
        /// read.
        /// </summary>
        public static int SetIntValue(this string fieldValue)
        {
            int returnValue;
            Int32.TryParse(fieldValue, out returnValue);
            return returnValue;
        }

        /// <summary>
        /// Follows the same pattern for unsigned values: "7" gives 7, while "-1", "" or "abc" give
        /// 0.
        /// </summary>
        public static UInt32 SetUIntValue(this string fieldValue)
        {
            UInt32 returnValue;
            UInt32.TryParse(fieldValue, out returnValue);
            return returnValue;
        }

        /// <summary>
        /// Only an integer above zero counts as true. Text that fails to parse, such as "true" or
        /// "yes", leaves value at 0 and gives false.
        /// </summary>
        public static bool SetBoolValue(this string fieldValue)
        {
            bool boolValue = false;
            int value;
            Int32.TryParse(fieldValue, out value);
            boolValue = value > 0;
            return boolValue;
        }

        /// <summary>
        /// Reads the text as a whole number through SetIntValue, so unparseable text becomes 0.
        /// That number is then converted through double to UnixDateTime, and its DateTime is
        /// returned.
        /// </summary>
        public static DateTime SetDateTimeValue(this string fieldValue)
        {
            int value = fieldValue.SetIntValue();
            return ((UnixDateTime)(double)value).DateTime;
        }

        /// <summary>
        /// Applies ToLocalTime to the SetDateTimeValue result using the machine's current time
        /// zone. AudevtData uses it for event dates.
        /// </summary>
        public static DateTime SetLocalDateTimeValue( this string fieldValue )
        {
            return fieldValue.SetDateTimeValue( ).ToLocalTime( );
        }
    }

    /// <summary>
    /// cfs_channel table row
    /// </summary>
    [Serializable]
    class VCHANNELData : cfs_channel_data
    {
        /// <summary>
        /// Uses the same reading pattern as the other row types. Each child's first attribute
        /// selects the channel field, and its inner text supplies the value.
        /// </summary>
        public void ReadValues(System.Xml.XmlNode channelRset)
        {
            XmlNodeList col = channelRset.ChildNodes;
            System.Collections.IEnumerator ienumRows = col.GetEnumerator();
            ienumRows.Reset();

            while (ienumRows.MoveNext())
            {
                string columnValue = (ienumRows.Current as XmlNode).InnerText;
                // read elements
                string attributeValue = (ienumRows.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(attributeValue, columnValue);
            }
        }
        /// <summary>
        /// Maps channel columns onto inherited fields. provider_no is cast straight from
        /// SetIntValue to RawDataProvider, so unparseable text becomes 0 and a number with no named
        /// member is kept as it is. is_auxiliary sets the IsAuxiliary property.
        /// </summary>
        void WriteValueToRow(string fieldName, string fieldValue)
        {
            string fieldNameToLower = fieldName.ToLower();
            switch (fieldNameToLower)
            {
                case "instr_no":
                    {
                        instr_no = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "detector_no":
                    {
                        detector_no = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "provider_no":
                    {
                        provider_no = (RawDataProvider)StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "detector_descr":
                    {
                        detector_descr = fieldValue;
                        break;
                    }
                case "threed_flag":
                    {
                        threed_flag = StringConverter.SetBoolValue(fieldValue);
                        break;
                    }
                case "device_id":
                    {
                        device_id = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "source_no":
                    {
                        source_no = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "not_in_use":
                    {
                        not_in_use = StringConverter.SetBoolValue(fieldValue);
                        break;
                    }
                case "channel_no":
                    {
                        channel_no = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "channel_descr":
                    {
                        channel_descr = fieldValue;
                        break;
                    }
                case "base_channel":
                    {
                        base_channel = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "channel_name":
                    {
                        channel_name = fieldValue;
                        break;
                    }
                case "device_ident":
                    {
                        device_ident = fieldValue;
                        break;
                    }
                case "acq_rate":
                    {
                        acq_rate = StringConverter.SetDoubleValue(fieldValue);
                        break;
                    }
                case "inlet_id":
                    {
                        inlet_id = StringConverter.SetIntValue(fieldValue);
                        break;
                    }
                case "is_auxiliary":
                    {
                        IsAuxiliary = StringConverter.SetBoolValue(fieldValue);
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes the channel row as CSV with the same header-flag handshake as
        /// SQCSTData.WriteValues. The header and the data line each hold the same fifteen columns
        /// in the same order, with a trailing comma. IsAuxiliary is read in but is not among those
        /// columns.
        /// </summary>
        public bool WriteValues(System.IO.StreamWriter strmWrite, bool writeHeader)
        {
            bool writeHdr = writeHeader;
            try
            {
                string csvRow;
                if (writeHeader)
                {
                    csvRow = "instr_no,";
                    csvRow += "detector_no,";
                    csvRow += "provider_no,";
                    csvRow += "detector_descr,";
                    csvRow += "threed_flag,";
                    csvRow += "device_id,";
                    csvRow += "source_no,";
                    csvRow += "not_in_use,";
                    csvRow += "channel_no,";
                    csvRow += "channel_descr,";
                    csvRow += "base_channel,";
                    csvRow += "channel_name,";
                    csvRow += "device_ident,";
                    csvRow += "acq_rate,";
                    csvRow += "inlet_id,";
                    strmWrite.WriteLine(csvRow);
                    writeHdr = false;
                }
                csvRow = instr_no.ToString() + ",";
                csvRow += detector_no.ToString() + ",";
                csvRow += provider_no.ToString() + ",";
                csvRow += "\"" + detector_descr + "\",";
                csvRow += threed_flag.ToString() + ",";
                csvRow += device_id.ToString() + ",";
                csvRow += source_no.ToString() + ",";
                csvRow += not_in_use.ToString() + ",";
                csvRow += channel_no.ToString() + ",";
                csvRow += "\"" + channel_descr + "\",";
                csvRow += base_channel.ToString() + ",";
                csvRow += "\"" + channel_name + "\",";
                csvRow += "\"" + device_ident + "\",";
                // acq_rate uses the invariant culture, so its decimal point stays "." and matches
                // how SetDoubleValue read it.
                csvRow += acq_rate.ToString(CultureInfo.InvariantCulture) + ",";
                csvRow += inlet_id.ToString() + ",";
                strmWrite.WriteLine(csvRow);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }

            return writeHdr;
        }
    };

    /// <summary>
    /// ADR table 
    /// </summary>
    class ADR_VCHANNELTable : GenericTable
    {
        /// <summary>
        /// Returns the channels as a cfs_channel_data array sized to Rows.Count, in the order they
        /// were read.
        /// </summary>
        public cfs_channel_data[] GetArray()
        {
            cfs_channel_data[] arrayRows = new cfs_channel_data[Rows.Count];
            Rows.CopyTo(arrayRows);
            return arrayRows;
        }

        /// <summary>
        /// Read column values from data regionset
        /// </summary>
        protected override void CallReadValues()
        {
            // The cast relies on Rows holding only VCHANNELData, which CallPopulateArray ensures.
            Debug.Assert((CurrentRow >= 0) && (CurrentRow < Rows.Count), "ADR_CurrentTable::ReadValues invalid row range");
            current = (VCHANNELData)Rows[CurrentRow];
        }

        /// <summary>
        /// Populate current table
        /// </summary>
        protected override void CallPopulateArray()
        {
            // Reads one VCHANNELData per node in RowNodes, keeping node order. Rows must be empty
            // on entry.
            Debug.Assert(Rows.Count == 0, "ADR_CurrentTable::PopulateArray arraylist not emtpy");

            int rowCount = RowNodes.Count;
            if (rowCount > 0)
            {
                for (int index = 0; index < rowCount; ++index)
                {
                    VCHANNELData row = new VCHANNELData();
                    row.ReadValues(RowNodes[index]);
                    Rows.Add(row);
                }
            }
        }

        // current row 
        public VCHANNELData current = new VCHANNELData();
    }

    /// <summary>
    /// CHANNEL table row
    /// </summary>
    class CHANNELData : VCHANNELData
    {
    }

    /// <summary>
    /// ADR channels table
    /// </summary>
    class ADR_CHANNELTable : GenericTable
    {
        /// <summary>
        /// CHANNELData derives from cfs_channel_data through VCHANNELData, so these rows fit the
        /// same array type as the VCHANNEL table's rows.
        /// </summary>
        public cfs_channel_data[] GetArray()
        {
            cfs_channel_data[] arrayRows = new cfs_channel_data[Rows.Count];
            Rows.CopyTo(arrayRows);
            return arrayRows;
        }

        /// <summary>
        /// Read column values from data regionset
        /// </summary>
        protected override void CallReadValues()
        {
            // The cast to CHANNELData holds only for rows this class's CallPopulateArray created.
            // A plain VCHANNELData placed in Rows would fail here.
            Debug.Assert((CurrentRow >= 0) && (CurrentRow < Rows.Count), "ADR_CurrentTable::ReadValues invalid row range");
            current = (CHANNELData)Rows[CurrentRow];
        }

        /// <summary>
        /// Populate current table
        /// </summary>
        protected override void CallPopulateArray()
        {
            // Builds CHANNELData rows. They read exactly the same columns as VCHANNELData, because
            // CHANNELData adds no members.
            Debug.Assert(Rows.Count == 0, "ADR_CurrentTable::PopulateArray arraylist not emtpy");

            int rowCount = RowNodes.Count;
            if (rowCount > 0)
            {
                for (int index = 0; index < rowCount; ++index)
                {
                    CHANNELData row = new CHANNELData();
                    row.ReadValues(RowNodes[index]);
                    Rows.Add(row);
                }
            }
        }

        // current row 
        public CHANNELData current = new CHANNELData();
    }

    /// <summary>
    /// cfs_audevt table row
    /// </summary>
    [Serializable]
    class AudevtData : cfs_audevt_data, IHistory
    {
        /// <summary>
        /// Fills one audit event from a row node. Each child's first attribute names the column and
        /// its inner text is the value.
        /// </summary>
        public void ReadValues(XmlNode audevtRset)
        {
            XmlNodeList col = audevtRset.ChildNodes;
            System.Collections.IEnumerator ienumRows = col.GetEnumerator();
            ienumRows.Reset();

            while (ienumRows.MoveNext())
            {
                string columnValue = (ienumRows.Current as XmlNode).InnerText;
                // read elements
                string attributeValue = (ienumRows.Current as XmlNode).Attributes[0].Value;
                WriteValueToRow(attributeValue, columnValue);
            }
        }

        /// <summary>
        /// Maps audit columns onto properties. All of them except evtdate are kept as raw text.
        /// evtdate goes through SetLocalDateTimeValue, so a non-integer value becomes the time for
        /// 0 rather than an error.
        /// </summary>
        void WriteValueToRow(string fieldName, string fieldValue)
        {
            string fieldNameToLower = fieldName.ToLower();
            switch (fieldNameToLower)
            {
                case "evtdate":
                    {
                        EvtDate = fieldValue.SetLocalDateTimeValue();
                        break;
                    }
                case "userid":
                    {
                        UserId = fieldValue;
                        break;
                    }
                case "username":
                    {
                        UserName = fieldValue;
                        break;
                    }
                case "computer":
                    {
                        Computer = fieldValue;
                        break;
                    }
                case "eventid":
                    {
                        EventId = fieldValue;
                        break;
                    }
                case "appid":
                    {
                        AppId = fieldValue;
                        break;
                    }
                case "response":
                    {
                        Response = fieldValue;
                        break;
                    }
                case "error":
                    {
                        Error = fieldValue;
                        break;
                    }
                case "context":
                    {
                        Context = fieldValue;
                        break;
                    }
            }
        }

        // for export utility, CSV file writer
        private bool WriteValues(System.IO.StreamWriter strmWrite, bool writeHeader, List<string> columnNames)
        {
            // Writes one audit event as CSV. Unlike the other writers, this one takes its header
            // from columnNames, joined with commas and with no trailing comma. The data line
            // always has the nine fixed fields below, whatever columnNames holds, so the caller
            // must list names in that order.
            bool writeHdr = writeHeader;
            try
            {
                StringBuilder csvRow = new StringBuilder();

                if (writeHeader)
                {
                    // Joins the names with commas and puts none after the last one: ["a","b","c"]
                    // becomes a,b,c.
                    for (int i = 0; i < columnNames.Count; i++)
                    {
                        csvRow.Append(columnNames[i]);
                        if (i < columnNames.Count - 1)
                            csvRow.Append(",");
                    }
                    strmWrite.WriteLine(csvRow.ToString());
                    writeHdr = false;
                }

                // Clearing the builder keeps the header text from being repeated at the start of
                // the data line.
                csvRow.Clear();
                // The event time is formatted with the current culture as hour and minute on a
                // 12-hour clock, then the AM/PM designator, the UTC offset, the day, the full
                // month name and the four-digit year, all wrapped in quotes.
                csvRow.AppendFormat("\"{0}\",", String.Format("{0:hh:mm tt zzz dd MMMM yyyy}", EvtDate));
                // Each text field is wrapped in quotes with any inner quote doubled, which is the
                // usual CSV escaping: the value He said "hi" is written as "He said ""hi""".
                // ToString with a culture returns the string unchanged. A null field makes this
                // line throw, and because WriteLine comes last, nothing from this row reaches the
                // stream.
                csvRow.AppendFormat("\"{0}\",", UserId.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                csvRow.AppendFormat("\"{0}\",", UserName.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                csvRow.AppendFormat("\"{0}\",", Computer.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                csvRow.AppendFormat("\"{0}\",", EventId.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                csvRow.AppendFormat("\"{0}\",", AppId.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                csvRow.AppendFormat("\"{0}\",", Response.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                csvRow.AppendFormat("\"{0}\",", Error.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                // The last field has no trailing comma, which keeps the data line's field count
                // equal to a nine-name header.
                csvRow.AppendFormat("\"{0}\"", Context.ToString(CultureInfo.InvariantCulture).Replace("\"", "\"\""));
                strmWrite.WriteLine(csvRow.ToString());
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }

            return writeHdr;
        }

        /// <summary>
        /// Public entry point for history export. It only forwards to the private WriteValues and
        /// returns that method's header flag.
        /// </summary>
        public bool WriteHistory(System.IO.StreamWriter strmWrite, bool writeHeader, List<string> columnNames)
        {
            return WriteValues(strmWrite, writeHeader, columnNames);
        }
    }

    /// <summary>
    /// ADR audevt table
    /// </summary>
    class AdrAudevtTable : GenericTable
    {
        /// <summary>
        /// Returns the audit events as a cfs_audevt_data array sized to Rows.Count, in the order
        /// they were read.
        /// </summary>
        public cfs_audevt_data[] GetArray()
        {
            cfs_audevt_data[] arrayRows = new cfs_audevt_data[Rows.Count];
            Rows.CopyTo(arrayRows);
            return arrayRows;
        }

        /// <summary>
        /// Read column values from data regionset
        /// </summary>
        protected override void CallReadValues()
        {
            // Sets Current to the event at CurrentRow. The range check is a Debug.Assert and is
            // present only in debug builds.
            Debug.Assert((CurrentRow >= 0) && (CurrentRow < Rows.Count), "ADR_CurrentTable::ReadValues invalid row range");
            Current = (AudevtData)Rows[CurrentRow];
        }

        /// <summary>
        /// Populate current table
        /// </summary>
        protected override void CallPopulateArray()
        {
            // Reads one AudevtData per node in RowNodes. Rows must be empty on entry.
            Debug.Assert(Rows.Count == 0, "ADR_CurrentTable::PopulateArray arraylist not emtpy");

            int rowCount = RowNodes.Count;
            if (rowCount > 0)
            {
                for (int index = 0; index < rowCount; ++index)
                {
                    AudevtData row = new AudevtData();
                    row.ReadValues(RowNodes[index]);
                    Rows.Add(row);
                }
            }
        }

        // current row 
        public AudevtData Current = new AudevtData();
    }
}
