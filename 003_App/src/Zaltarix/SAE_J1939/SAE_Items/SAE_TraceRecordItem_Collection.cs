using System.Linq;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Collection of trace entries.
    /// </summary>
    public class SAE_TraceRecordItem_Collection : SAE_Items_Collection
    {
        /// <summary>
        /// Appends the items of other, in their order.
        /// </summary>
        public void AddRange(SAE_TraceRecordItem_Collection other)
        {
            SAE_ItemList.AddRange(other.SAE_ItemList);
        }

        /// <summary>
        /// Sorts by time stamp; entries with equal stamps keep their order.
        /// </summary>
        public void OrderCollection()
        {
            SAE_ItemList = SAE_ItemList.OrderBy(x => (x as SAE_TraceRecordItem)?.TimeStamp ?? 0).ToList();
        }
    }
}
