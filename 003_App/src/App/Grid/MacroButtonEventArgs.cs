/*
 * Event data that carries one MacroButton to handlers through a settable property.
 */
using System;
using App.Grid;

namespace App.Grid
{
    class MacroButtonEventArgs : EventArgs
    {
        MacroButton macroButton;

        public MacroButton MacroButton
        {
            get { return macroButton; }
            set { macroButton = value; }
        }
    }
}
