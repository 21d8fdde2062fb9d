/*
 * Three private nested holders each keep the owning control and one value in public fields, so
 * that a parameterless Invoke can later pass that value to one of the control's receive methods.
 */
using System.Windows.Forms;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    public partial class Zaltarix_Proprietary_Data : UserControl
    {
        private sealed class ByteArgInvoker
        {
            /// <summary>
            /// Set both fields before calling Invoke, because Owner is dereferenced without a null
            /// check.
            /// </summary>
            public Zaltarix_Proprietary_Data Owner;
            public byte Argument;

            public ByteArgInvoker()
            {
            }

            internal void Invoke()
            {
                Owner.Receive_PGN65305_Data(Argument);
            }
        }

        private sealed class UintArgInvoker
        {
            public Zaltarix_Proprietary_Data Owner;
            public uint Argument;

            public UintArgInvoker()
            {
            }

            internal void Invoke()
            {
                Owner.Receive_PGN65475_Data(Argument);
            }
        }

        /// <summary>
        /// This has the same shape as UintArgInvoker but forwards its value to
        /// Receive_PGN65218_Data instead.
        /// </summary>
        private sealed class SecondUintArgInvoker
        {
            public Zaltarix_Proprietary_Data Owner;
            public uint Argument;

            public SecondUintArgInvoker()
            {
            }

            internal void Invoke()
            {
                Owner.Receive_PGN65218_Data(Argument);
            }
        }
    }
}
