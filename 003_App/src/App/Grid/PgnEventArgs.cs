using System;

namespace App.Grid
{
    /// <summary name="PgnEventArgs">
    /// Contains the PGN an event refers to.
    /// </summary>
    internal class PgnEventArgs : EventArgs
    {
        private PgnDefinition m_PNG = null;

        /// <summary>
        /// The constructor stores the PGN through the property; the setter can replace it later.
        /// </summary>
        public PgnEventArgs(PgnDefinition parent)
        {      
            PGN = parent;
        }
        /// <summary name="PGN">
        /// Get / set the PGN
        /// </summary>
        public PgnDefinition PGN
        {
            get { return m_PNG; }
            set { m_PNG = value; }
        }
    }
}
