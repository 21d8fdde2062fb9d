/*
 * Keeps an ordered list of grid items, each paired with a checked flag. Entries are looked up by
 * position or by item, and item lookups use the caller-supplied IsSameItem comparer. CheckItem
 * adds an item once and returns its position, IsItemChecked answers whether an item is present and
 * checked, and the three Sort methods reorder the list in place by PGN, source address or
 * destination address. Because sorting moves entries, an index from CheckItem or the int indexer
 * is valid only until the next sort or clear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{   
    internal class CheckedItemList
    {
        /// <summary>
        /// Every lookup by item uses this equality test. While it is null the item indexer finds
        /// nothing, so each CheckItem call appends a new entry.
        /// </summary>
        public Func<SAE_Item_Base, SAE_Item_Base, bool> IsSameItem;
        private List<CheckedItem> internalList = new List<CheckedItem>();

        public CheckedItem this[int Index]
        {
            get
            {
                // An index at or beyond Count yields null instead of throwing.
                if (Index < internalList.Count) return internalList[Index];
                return null;
            }
        }

        public CheckedItem this[SAE_Item_Base SAE_Item]
        {
            get
            {
                if (IsSameItem == null) return null;
                return internalList.FirstOrDefault(p => IsSameItem(SAE_Item, p.SAE_Item));
            }
        }

        public int Count { get { return internalList.Count; } }
        public bool IsItemChecked(SAE_Item_Base item)
        {
            CheckedItem fLst = this[item];
            // An item that is not in the list counts as unchecked.
            if (fLst == null) return false;
            return fLst.IsChecked;
        }

        public void ClearItems()
        {
            internalList.Clear();
        }

        public int CheckItem(SAE_Item_Base item)
        {
            CheckedItem fLst = this[item];
            if (fLst == null)
            {                
                // A new entry starts checked. An existing entry keeps its current IsChecked value,
                // and only its position is returned.
                internalList.Add(new CheckedItem() { SAE_Item = item, IsChecked = true });
                return internalList.Count-1;
            };
            return internalList.IndexOf(fLst);
        }

        public void SortByPgn()
        {
            if (internalList.Count>0)
            {
                // Only the first entry's type decides whether the list is sorted. The comparer
                // then reads PGN_Number from every entry as SAE_Item_Data_Base.
                if (internalList[0].SAE_Item is SAE_Item_Data_Base)
                {
                    // List.Sort is not stable, so entries with equal keys may change their
                    // relative order.
                    internalList.Sort((CheckedItem dataA, CheckedItem dataB)=>
                    {
                        uint sortA = (dataA.SAE_Item as SAE_Item_Data_Base).PGN_Number;
                        return sortA.CompareTo((dataB.SAE_Item as SAE_Item_Data_Base).PGN_Number);
                    });
                };
            }
        }

        public void SortBySource()
        {
            if (internalList.Count > 0)
            {
                if (internalList[0].SAE_Item != null)
                {
                    internalList.Sort((CheckedItem dataA, CheckedItem dataB) =>
                     {
                         byte sortA = dataA.SAE_Item.SourceAddress;
                         return sortA.CompareTo(dataB.SAE_Item.SourceAddress);
                     });
                };
            }
        }

        /// <summary>
        /// A missing address maps to -1, so unspecified destinations sort before every real
        /// address. For example, null against 0x00 compares -1 with 0, and the null entry comes
        /// first.
        /// </summary>
        private int CompareAddresses(byte? fNumber, byte? sNumber)
        {
           
            int fLbl = -1;
            if (fNumber != null)
            {
                fLbl = (int)fNumber;
            };

            int sLbl = -1;
            if (sNumber != null)
            {
                sLbl = (int)sNumber;
            };
            
            return fLbl.CompareTo(sLbl);
        }

        public void SortByDestination()
        {
            if (internalList.Count > 0)
            {
                if (internalList[0].SAE_Item != null)
                {
                    internalList.Sort(
                        (CheckedItem dataA, CheckedItem dataB) =>
                     {
                         return CompareAddresses(dataA.SAE_Item.DestinationAddress,dataB.SAE_Item.DestinationAddress);
                     });
                };
            }
        }
    }
}
