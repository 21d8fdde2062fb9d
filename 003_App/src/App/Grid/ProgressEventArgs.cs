/*
 * Event data reporting progress as a current Value against a Maximum. Both are plain settable
 * integers, and neither setter checks their range or how they relate.
 */
namespace App.Grid
{
    using System;

    internal class ProgressEventArgs : EventArgs
    {
        private int value;
        private int maximum;

        public int Value
        {
            get => 
                this.value;
            set => 
                this.value = value;
        }

        public int Maximum
        {
            get => 
                this.maximum;
            set => 
                this.maximum = value;
        }
    }
}
