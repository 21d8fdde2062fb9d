/*
 * Event data that carries the name of a macro through a settable property.
 */
using System;

namespace Zaltarix.SAE_J1939_Controls
{
    public class EditMacro_EventArgs : EventArgs
    {
        string macroName;

        public string MacroName 
        {
            get { return macroName; }
            set { macroName = value;} 
        }
    }
}
