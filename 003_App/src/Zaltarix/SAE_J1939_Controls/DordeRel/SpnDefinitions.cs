using App.Grid;
using System.Linq;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// Adds PGN and SPN definitions to a definition set, as the proprietary and undocumented
    /// data editors do.
    /// </summary>
    internal static class SpnDefinitions
    {
        /// <summary>
        /// The PGN of the set with this number, made when missing with the layout the number gives
        /// (page, PDU format and specific); label, priority, length and rate are set either way.
        /// </summary>
        public static PgnDefinition AddPgn(PgnFilter target, uint number, string label, byte priority, int length, int rate)
        {
            PgnDefinition pgn = target.ListOf_Standard_PGN.FirstOrDefault(p => p.PGN_Number == number);
            if (pgn == null)
            {
                pgn = new DefaultPgnSource().GetPgn(number);
                target.ListOf_Standard_PGN.Add(pgn);
            }
            pgn.Description.PGN_Label = label ?? "";
            pgn.Description.TransmissionRate = rate;
            pgn.Priority = priority;
            pgn.DataLength = length;
            return pgn;
        }

        /// <summary>
        /// An SPN of the PGN at the given bits (0-based byte and bit), with its own slot scaling
        /// the raw value; an SPN of the same number in the set is replaced.
        /// </summary>
        public static Spn AddSpn(PgnFilter target, PgnDefinition parent, uint number, string name, string unit, int startByte, int startBit, int length, double scaling, double offset, double min, double max)
        {
            RemoveSpn(target, target.ListOf_Standard_SPN.FirstOrDefault(s => s.SPN_Number == number));
            SlotInfo slot = new SlotInfo
            {
                ID = (int)number,
                ID_str = "SPN" + number.ToString(),
                Name = unit ?? "",
                Scaling = scaling,
                Offset = offset,
                RangeFrom = min,
                RangeTo = max,
                Bit_Length = length
            };
            Spn spn = new Spn
            {
                SPN_Number = number,
                Description = new SpnDescription { SPN_Number = (int)number, SPN_Name = name ?? "", SPN_Unit = unit ?? "" },
                PropertiesSPN = new SpnProperties { StartPosByte = startByte, StartPosBit = startBit, Length = length },
                Slot = slot
            };
            spn.ParentPGNs.Add(parent);
            parent.SPNs.Add(spn);
            target.ListOf_Standard_SPN.Add(spn);
            target.Slots.Add(slot);
            return spn;
        }

        /// <summary>
        /// Takes the SPN and its slot out of the set and of its PGNs.
        /// </summary>
        public static void RemoveSpn(PgnFilter target, Spn spn)
        {
            if (spn == null)
            {
                return;
            }
            foreach (PgnDefinition pgn in spn.ParentPGNs)
            {
                pgn.SPNs.Remove(spn);
            }
            target.ListOf_Standard_SPN.Remove(spn);
            target.Slots.Remove(spn.Slot);
        }
    }
}
