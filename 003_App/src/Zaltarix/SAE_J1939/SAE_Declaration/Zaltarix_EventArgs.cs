using System;

namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    /// <summary>
    /// Event Arguments
    /// This class is the Libray Standard for Event Arguments
    /// </summary>
    public class Zaltarix_EventArgs : EventArgs
    {
        /// <summary>
        /// Zaltarix_EventArgs Constructor
        /// </summary>
        public Zaltarix_EventArgs()
        {
        }

        /// <summary>
        /// hier können die Objekteigenschaften in das eigene Zaltarix_EventArgs kodiert werden
        /// 
        /// </summary>
        /// <param name="o">zu codierendes Objekt</param>
        internal virtual void CopyTo (Object o)
        {
            // The base type copies nothing. Subclasses override this to copy their fields into the
            // target.
            return;
        }

        /// <summary>
        /// Liefert eine neue Instanz
        /// </summary>
        /// <returns></returns>
        public virtual Zaltarix_EventArgs GetInstance()
        {
            // Subclasses must override this to return their own type, because EventArgsQueue casts
            // the result to T.
            return new Zaltarix_EventArgs();
        }
    }
}
