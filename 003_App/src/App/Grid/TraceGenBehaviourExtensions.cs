/*
 * Maps the TraceGenBehaviour enum to fixed display strings and back, so text shown in the grid can
 * be turned back into the same enum value. Both methods use the constants below, which keeps the
 * mapping symmetric for the five named behaviours.
 */
using System;

namespace App.Grid
{
    internal static class TraceGenBehaviourExtensions
    {
        const string TriangleLineText = "Triangle line";
        const string StraightLineText = "Straight line";
        const string SawtoothLineText = "Sawtooth line";
        const string SaturationLineText = "Saturation line";
        const string RandomText = "Random";

        public static string ToDisplayString(this Zaltarix.SAE_J1939_Controls.TraceGenBehaviour behaviour)
        {
            switch (behaviour)
            {
                case Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.TriangleLine:
                    return TriangleLineText;
                case Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.StraightLine:
                    return StraightLineText;
                case Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.SawtoothLine:
                    return SawtoothLineText;
                case Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.SaturationLine:
                    return SaturationLineText;
                case Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.RandomVary:
                    return RandomText;
                // Any other value, NotSet included, shows as "Not Set", which
                // ParseTraceGenBehaviour maps back to NotSet through its fallback.
                default:
                    return "Not Set";
            }
        }

        public static Zaltarix.SAE_J1939_Controls.TraceGenBehaviour ParseTraceGenBehaviour(string text)
        {
            // Matching is exact and case-sensitive: "Random" gives RandomVary, while "random",
            // null or any unknown text gives NotSet.
            if (text == TriangleLineText) return Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.TriangleLine;
            if (text == StraightLineText) return Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.StraightLine;
            if (text == SawtoothLineText) return Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.SawtoothLine;
            if (text == SaturationLineText) return Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.SaturationLine;
            if (text == RandomText) return Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.RandomVary;
            return Zaltarix.SAE_J1939_Controls.TraceGenBehaviour.NotSet;
        }
    }
}
