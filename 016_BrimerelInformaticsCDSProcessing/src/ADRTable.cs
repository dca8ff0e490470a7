/*
 * Generic table. CallPopulateArray creates one new T per row node, fills it through T.ReadValues
 * and appends it to the inherited Rows. CallReadValues points Current at the row at CurrentRow,
 * and GetArray copies every row into a T array.
 */
using System;
using System.Xml;
using Brimerel.Informatics.CDS.Processing.AtlasDataReaders;
using System.Collections.Generic;

namespace Brimerel.Informatics.CDS.Processing.AtlasDataReaders
{
    /// <summary>
    /// Template table for XML parsing
    /// </summary>
    internal class ADRTable<T> : GenericTable where T : INodeReader, new()
    {
        /// <summary>
        /// Holds an empty T until CallReadValues selects a row.
        /// </summary>
        public T Current = new T();

        protected override void CallReadValues()
        {
            Current = (T)Rows[CurrentRow];
        }

        protected override void CallPopulateArray()
        {
            int rowNodeCount = RowNodes.Count;
            if (rowNodeCount > 0)
            {
                XmlNode rowNode;
                T t;
                for (int i = 0; i < rowNodeCount; i++)
                {
                    rowNode = RowNodes[i];
                    t = new T();
                    t.ReadValues(rowNode);
                    Rows.Add(t);
                }
            }
        }

        public T[] GetArray()
        {
            T[] result = new T[this.Rows.Count];
            this.Rows.CopyTo(result);
            return result;
        }
    }//end ADRTable
}//end namespace
