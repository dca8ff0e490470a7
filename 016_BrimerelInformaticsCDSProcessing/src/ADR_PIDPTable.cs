/*
 * Reads peak identification records from XML into PIDPData rows, collects them in ADR_PIDPTable,
 * and can write each row out as a comma-separated line. Parsing follows the name-attribute and
 * inner-text layout of the other readers, with two adjustments: ret_value goes through
 * CDSMaths.AdjustBlankValue, and the peak id mode is normalised by CheckPeakIdMode. WriteValues
 * lets a caller emit a header once and then one line per row by feeding its return value back in.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using DataHelpInterop;
using System.IO.Compression;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;
using Brimerel.Informatics.CDS.Processing.CDSMathsUtilities;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
	#region  Data Classes

	[Serializable()]
	internal class PIDPData : cfs_pidp_data
	{
		public void ReadValues(System.Xml.XmlNode pidpRset)
		{
			XmlNodeList childNodes = pidpRset.ChildNodes;
			System.Collections.IEnumerator myEnumerator = childNodes.GetEnumerator();
			myEnumerator.Reset();
			while (myEnumerator.MoveNext())
			{
				string fieldValue = (myEnumerator.Current as XmlNode).InnerText;
				// Attributes[0] is read unchecked, so each child needs at least one attribute.
				string fieldName = (myEnumerator.Current as XmlNode).Attributes[0].Value;
				WriteValueToRow(fieldName, fieldValue);
			}
		}

		private void WriteValueToRow(string fieldName, string fieldValue)
		{
			switch (fieldName.ToLower())
			{
				default:	// Header Ignored
					break;
				case "rel_to_value":
					this.rel_to_value = StringConverter.SetDoubleValue(fieldValue); break;
				case "ret_value":
					this.ret_value = StringConverter.SetDoubleValue(fieldValue);
					this.ret_value = CDSMaths.AdjustBlankValue(this.ret_value);
					break;
				case "loc_win_minus":
					this.loc_win_minus = StringConverter.SetDoubleValue(fieldValue); break;
				case "loc_win_plus":
					this.loc_win_plus = StringConverter.SetDoubleValue(fieldValue); break;
				case "channel_no":
					this.channel_no = StringConverter.SetIntValue(fieldValue); break;
				case "pk_name":
					this.pk_name = fieldValue; break;
				case "ref_pk":
					this.ref_pk = StringConverter.SetBoolValue(fieldValue); break;
				case "win_type":
					this.win_type = StringConverter.SetIntValue(fieldValue); break;
				case "pk_id_mode":
					// Convert.ToInt32 throws on empty or non-numeric text; the parsed mode is then
					// passed through CheckPeakIdMode.
					this.pk_id_mode = (IdentificationPeakIdMode)System.Convert.ToInt32(fieldValue);
					this.pk_id_mode = CheckPeakIdMode(this.pk_id_mode);
					break;
				case "pk_max_x":
					this.pk_max_x = StringConverter.SetDoubleValue(fieldValue); break;
				case "lower_limit":
					this.lower_limit = StringConverter.SetDoubleValue(fieldValue); break;
				case "upper_limit":
					this.upper_limit = StringConverter.SetDoubleValue(fieldValue); break;
				case "rt_update_mode":
					this.rt_update_mode = (RTUpdateModeType)StringConverter.SetIntValue(fieldValue); break;
				case "rt_update_count":
					this.rt_update_count = StringConverter.SetIntValue(fieldValue); break;
				case "rel_to_pk":
					this.rel_to_pk = fieldValue; break;
			}
		}

		/// <summary>
		/// Folds STD_RT_PLUS_WINDOW into STANDARD_RT_WINDOW and returns every other mode unchanged,
		/// so a row parsed here never keeps STD_RT_PLUS_WINDOW.
		/// </summary>
		public static IdentificationPeakIdMode CheckPeakIdMode(IdentificationPeakIdMode PeakIdMode)
		{
			IdentificationPeakIdMode identificationPeakIdMode = PeakIdMode;
			if (identificationPeakIdMode == IdentificationPeakIdMode.STD_RT_PLUS_WINDOW)
			{
				identificationPeakIdMode = IdentificationPeakIdMode.STANDARD_RT_WINDOW;
			}
			return (identificationPeakIdMode);
		}

		/// <summary>
		/// Returns false once the header has been written. A caller can start with true and pass
		/// each result into the next call to get one header followed by data lines. Any exception
		/// is printed to the console and swallowed; if it happens before the header is finished,
		/// the method returns true and the next call tries the header again.
		/// </summary>
		public bool WriteValues(StreamWriter strmWrite, bool writeHeader)
		{
			bool bIsHeader = writeHeader;
			try
			{
				string strOut;
				if (bIsHeader)
				{
					strOut = "\"pk_name\",";
					strOut += "ref_pk,";
					strOut += "win_type,";
					strOut += "pk_id_mode,";
					strOut += "pk_max_x,";
					strOut += "loc_win_plus,";
					strOut += "loc_win_minus,";
					strOut += "lower_limit,";
					strOut += "upper_limit,";
					strOut += "rt_update_mode,";
					strOut += "rt_update_count,";
					strOut += "\"rel_to_pk\",";
					strOut += "rel_to_value,";
					strOut += "ret_value,";
					strOut += "channel_no,";
					strmWrite.WriteLine(strOut);
					bIsHeader = false;
				}
				// Data columns follow the header's order, 15 per line, each followed by a comma.
				// Doubles use the invariant culture, so the decimal separator is always a point. A
				// null pk_name or rel_to_pk makes ToString throw, so no line is written for that
				// row.
				strOut = this.pk_name.ToString() + ",";
				strOut += this.ref_pk.ToString() + ",";
				strOut += this.win_type.ToString() + ",";
				strOut += this.pk_id_mode.ToString() + ",";
				strOut += this.pk_max_x.ToString(CultureInfo.InvariantCulture) + ",";
				strOut += this.loc_win_plus.ToString(CultureInfo.InvariantCulture) + ",";
				strOut += this.loc_win_minus.ToString(CultureInfo.InvariantCulture) + ",";
				strOut += this.lower_limit.ToString(CultureInfo.InvariantCulture) + ",";
				strOut += this.upper_limit.ToString(CultureInfo.InvariantCulture) + ",";
				strOut += this.rt_update_mode.ToString() + ",";
				strOut += this.rt_update_count.ToString() + ",";
				strOut += this.rel_to_pk.ToString() + ",";
				strOut += this.rel_to_value.ToString(CultureInfo.InvariantCulture) + ",";
				strOut += this.ret_value.ToString(CultureInfo.InvariantCulture) + ",";
				strOut += this.channel_no.ToString() + ",";
				strmWrite.WriteLine(strOut);
			}
			catch (Exception ex)
			{
				Console.Write(ex);
			}
			return (bIsHeader);
		}

		#endregion  Data Classes
	}

	#region Data Tables

	internal class ADR_PIDPTable : GenericTable
	{
		public cfs_pidp_data[] GetArray()
		{
			cfs_pidp_data[] myData = new cfs_pidp_data[this.Rows.Count];
			this.Rows.CopyTo(myData);
			return (myData);
		}

		protected override void CallReadValues()
		{
			current = (Rows[CurrentRow] as PIDPData);
		}

		/// <summary>
		/// Appends one PIDPData per row node without clearing Rows.
		/// </summary>
		protected override void CallPopulateArray()
		{
			int ChildNodeCount = RowNodes.Count;
			if (ChildNodeCount > 0)
			{
				for (int i = 0; i < ChildNodeCount; i++)
				{
					PIDPData myData = new PIDPData();
					myData.ReadValues(RowNodes[i]);
					Rows.Add(myData);
				}
			}
		}

		/// <summary>
		/// Holds an empty row until CallReadValues points it at a stored row.
		/// </summary>
		public PIDPData current = new PIDPData();
	}

	#endregion Data Tables
}
