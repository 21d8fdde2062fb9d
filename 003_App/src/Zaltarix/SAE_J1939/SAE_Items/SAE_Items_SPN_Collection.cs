using System.Linq;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Collection of SPN items.
    /// </summary>
    public class SAE_Items_SPN_Collection : SAE_Items_Collection
    {
        /// <summary>
        /// First SPN item with these addresses, parent PGN and SPN number, or null.
        /// </summary>
        internal SAE_Item_SPN_Full this[byte sa, byte? da, uint pgn, uint spn]
        {
            get
            {
                return SAE_ItemList.OfType<SAE_Item_SPN_Full>().FirstOrDefault(x => x.SourceAddress == sa && x.DestinationAddress == da
                    && x.ParentPGN?.PGN_Number == pgn && x.SPN_Number == spn);
            }
        }

        internal SAE_Item_SPN_Full Find_SPN_Full(uint spn)
        {
            return SAE_ItemList.OfType<SAE_Item_SPN_Full>().FirstOrDefault(x => x.SPN_Number == spn);
        }

        internal SAE_Item_SPN_Full Find_SPN_Full(uint spn, byte sa)
        {
            return SAE_ItemList.OfType<SAE_Item_SPN_Full>().FirstOrDefault(x => x.SPN_Number == spn && x.SourceAddress == sa);
        }
    }
}
