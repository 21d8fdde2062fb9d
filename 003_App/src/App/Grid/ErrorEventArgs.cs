using System;

namespace App.Grid
{
    /// <summary>
    /// Event data without members.
    /// </summary>
    internal class ErrorEventArgs : EventArgs
    {
    }
}
