using System;

namespace App.Grid
{
    /// <summary>
    /// Carries the transfer that was added to or removed from a cache.
    /// </summary>
    internal class DataEventArgs : EventArgs
    {
        public object Item { get; set; }
    }
}
