/*
 * Contract for types that read their values from a single XmlNode passed in.
 */
using System.Xml;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    internal interface INodeReader
    {
        void ReadValues(XmlNode node);
    }
}
