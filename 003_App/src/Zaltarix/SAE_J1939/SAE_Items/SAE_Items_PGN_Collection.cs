using System.Linq;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Collection of PGN items.
    /// </summary>
    public class SAE_Items_PGN_Collection : SAE_Items_Collection
    {
        /// <summary>
        /// First PGN item with this number, or null.
        /// </summary>
        internal SAE_Item_PGN_Full Find_PGN_Full(uint pgn)
        {
            return SAE_ItemList.OfType<SAE_Item_PGN_Full>().FirstOrDefault(x => x.PGN_Number == pgn);
        }

        internal SAE_Item_PGN_Full Find_PGN_Full(uint pgn, byte sa)
        {
            return SAE_ItemList.OfType<SAE_Item_PGN_Full>().FirstOrDefault(x => x.PGN_Number == pgn && x.SourceAddress == sa);
        }
    }
}
