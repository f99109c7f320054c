/*
 * Collects segments of type T, kept in ascending order of each item's Order, and renders them as
 * one block of text. AddElement creates the sorted list on first use, so Count, HasData,
 * GetElement and GetText all treat a list with nothing added as empty. GetText and AddElement cast
 * each value to IFEPE_Standard_Item, so T must be convertible to that interface.
 */
using Common.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_Standard_BaseList<T> : FEPE_Standard_Base
    {
        /// <summary>
        /// The key is the item's Order, so values are enumerated by Order and not by when they were
        /// added.
        /// </summary>
        private SortedList<int, T> segmentLst;

        public FEPE_Standard_BaseList(int order, string separator) : base(order, separator)
        {
        }

        public FEPE_Standard_BaseList(int order, string separator, bool isRequired)
            : base(order, separator, isRequired)
        {

        }

        public FEPE_Standard_BaseList()
        {
        }

        public override string GetText()
        {
            StringBuilder retVal = new StringBuilder();
            if (segmentLst == null) return "";
            for (int i = 0; i < segmentLst.Values.Count; i++)
            {
                // A line separator goes before an item only if it is not the first item and more
                // than one character has been written so far.
                if (i > 0 && retVal.Length > 1)
                {
                    retVal.Append(Common.Constantes.CSCRLF);
                }
                retVal.Append(((IFEPE_Standard_Item)segmentLst.Values[i]).GetText());
            }
            string retValStr = retVal.ToString();
            // A combined text of exactly one apostrophe is treated as no data and returns empty.
            if (retValStr == "'") return "";

            return retValStr;

        }
        public override bool HasData()
        {
            return Count > 0;
        }

        public int Count
        {
            get { return segmentLst != null ? segmentLst.Count : 0; }
        }

        /// <summary>
        /// The index is matched against the Order key, not a position, and a missing key or a list
        /// that was never created yields default(T).
        /// </summary>
        public T GetElement(int index)
        {
            T retVal;
            if (segmentLst != null && segmentLst.TryGetValue(index, out retVal))
                return retVal;
            else
                return default(T);
        }

        public virtual void AddElement(T segment)
        {
            if (segmentLst == null) segmentLst = new SortedList<int, T>();
            if (segment != null)
            {
                // A clashing Order is changed on the item itself to Count + 1. For example, with
                // Orders 1 and 2 stored, a new item with Order 1 is renumbered 3.
                if (segmentLst.ContainsKey(((IFEPE_Standard_Item)segment).Order))
                {
                    ((IFEPE_Standard_Item)segment).Order = Count + 1;
                }
                segmentLst.Add(((IFEPE_Standard_Item)segment).Order, segment);
            }
        }

    }
}
