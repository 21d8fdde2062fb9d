using System;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// Carries the data item of a finished transfer.
    /// </summary>
    internal class DataItemEventArgs : EventArgs
    {
        public SAE_Item_Data_Base TransportDataItem { get; set; }
    }
}
