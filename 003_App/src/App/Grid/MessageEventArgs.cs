/*
 * Event data carrying a single text description in Desc.
 */
namespace App.Grid
{
    using System;

    internal class MessageEventArgs : EventArgs
    {
        private string desc;

        public string Desc
        {
            get => 
                this.desc;
            set => 
                this.desc = value;
        }
    }
}
