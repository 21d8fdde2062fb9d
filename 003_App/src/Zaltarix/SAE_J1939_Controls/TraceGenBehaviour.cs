/*
 * Six internal shapes, TriangleLine as 0 through RandomVary, then NotSet as 5.
 */
namespace Zaltarix.SAE_J1939_Controls
{
    internal enum TraceGenBehaviour { TriangleLine, SawtoothLine, SaturationLine, StraightLine, RandomVary, NotSet }
}
