/*
 * Wraps a transport session and exposes its state read-only, with fallbacks when no session is
 * set: inactive, source PGN uint.MaxValue, total length 0 and null data.
 */
using App.Grid;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    public class SAE_Item_TP : SAE_Item_Base
    {
        #region Properties

        TransportSession m_SAE_J1939_3_TP = null;
        internal TransportSession TP { get { return m_SAE_J1939_3_TP; } set { m_SAE_J1939_3_TP = value; } }
        #endregion

        internal override bool IsActive => TP?.TP_IsActive ?? false;

        internal uint SourcePgnNumber => TP?.TP_Source?.PGN_Number ?? uint.MaxValue;

        internal int TotalLength => TP?.TP_Properties.TotalLength ?? 0;

        internal byte[] SourceData => TP?.TP_Source?.Data;

    }
}
