namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Collection of DM and DTC items.
    /// </summary>
    public class SAE_Items_DM_Collection : SAE_Items_Collection
    {
    }
}
