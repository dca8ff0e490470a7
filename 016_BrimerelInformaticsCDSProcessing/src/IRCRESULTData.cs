/*
 * Fills a cfs_ircresult_data row from an XML node whose children each name a field in their first
 * attribute and hold its value as inner text. Known names are parsed into the inherited
 * properties, and all other names are ignored.
 */
using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.CDSDataDefinitions;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    internal class IRCRESULTData : cfs_ircresult_data, INodeReader
    {
        public void ReadValues(XmlNode node)
        {
            XmlNodeList childNodes = node.ChildNodes;
            foreach (XmlNode childNode in childNodes)
            {
                // Text, whitespace and attribute-less children are skipped, because Attributes is
                // null for non-element nodes and Attributes[0] would fail.
                if (childNode.Attributes == null || childNode.Attributes.Count < 1)
                {
                    continue;
                }

                string fieldValue = childNode.InnerText;
                string fieldName = childNode.Attributes[0].Value;
                WriteValueToRow(fieldName, fieldValue);
            }
        }

        private void WriteValueToRow(string fieldName, string fieldValue)
        {
            // Upper-casing with the invariant culture makes the match case-insensitive and
            // independent of the current locale.
            switch (fieldName.ToUpperInvariant())
            {
                default:    // Header Ignored
                    break;

                case "ACTION_SET":
                    this.ActionSet = fieldValue; break;
                case "TEST_TYPE":
                    this.TestType = StringConverter.SetIntValue(fieldValue);
                    break;
                case "PK_NAME":
                    this.PkName = fieldValue; break;
                case "TEST_PARAM":
                    this.TestParam = fieldValue; break;
                case "RESULT":
                    this.Result = StringConverter.SetDoubleValue(fieldValue);
                    break;
                case "STATUS":
                    this.Status = fieldValue; break;
                case "COMMENT":
                    this.Comment = fieldValue; break;
            }
        }
    }
}
