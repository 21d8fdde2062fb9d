using App.Grid;
using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Interface;

namespace Zaltarix.SAE_J1939_Controls.ZaltarixComponents
{
    /// <summary>
    /// J1939-81 network management of one controller: its NAME, address claims sent from its
    /// source address, and the claims of the other members received on the bus. It does no
    /// address arbitration.
    /// </summary>
    internal class NetworkManagementImpl : I_NetworkManagement
    {
        private readonly Ecu transmitter;
        private readonly SpnMonitor requests;

        internal NetworkManagementImpl(Ecu transmitter, SpnMonitor requests)
        {
            this.transmitter = transmitter;
            this.requests = requests;
        }

        public event AddressClaimReceivedEventHandler AddressClaimReceived;

        /// <summary>
        /// The controller hands over its own NAME instance, so fields set on it later are sent.
        /// </summary>
        public J1939_NetworkMember NAME { get; set; } = new J1939_NetworkMember();

        /// <summary>
        /// The NAME packed into 64 bits, or unpacked from them into the fields.
        /// </summary>
        ulong I_NetworkManagement.NAME
        {
            get { return this.NAME.NAME; }
            set { this.NAME.NAME = value; }
        }

        public bool ArbitraryAddressCapable
        {
            get { return this.NAME.ArbitraryAddressCapable; }
            set { this.NAME.ArbitraryAddressCapable = value; }
        }

        public uint IdentityNumber
        {
            get { return this.NAME.IdentityNumber; }
            set { this.NAME.IdentityNumber = value; }
        }

        public uint IndustryGroup
        {
            get { return this.NAME.IndustryGroup; }
            set { this.NAME.IndustryGroup = value; }
        }

        public uint VehicleSystemInstance
        {
            get { return this.NAME.VehicleSystemInstance; }
            set { this.NAME.VehicleSystemInstance = value; }
        }

        public uint VehicleSystem
        {
            get { return this.NAME.VehicleSystem; }
            set { this.NAME.VehicleSystem = value; }
        }

        public uint Function
        {
            get { return this.NAME.Function; }
            set { this.NAME.Function = value; }
        }

        public uint FunctionInstance
        {
            get { return this.NAME.FunctionInstance; }
            set { this.NAME.FunctionInstance = value; }
        }

        public uint ECU_Instance
        {
            get { return this.NAME.ECU_Instance; }
            set { this.NAME.ECU_Instance = value; }
        }

        public uint ManufacturerCode
        {
            get { return this.NAME.ManufacturerCode; }
            set { this.NAME.ManufacturerCode = value; }
        }

        /// <summary>
        /// The members whose claims were received, one per NAME.
        /// </summary>
        public List<J1939_NetworkMember> NetworkMembers { get; set; } = new List<J1939_NetworkMember>();

        public void Clear()
        {
            this.NetworkMembers.Clear();
        }

        public void SendRequestForAddressClaim(byte da)
        {
            this.requests.PGN_Request(SAE_J1939_Defines.STANDARD_ADDRESS_CLAIM, da);
        }

        /// <summary>
        /// Sends the address claimed message to da: the NAME in 8 bytes, least significant first.
        /// </summary>
        public void SendAddressClaimed(byte da)
        {
            ulong name = this.NAME.NAME;
            byte[] data = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                data[i] = (byte)(name >> (8 * i));
            }
            this.transmitter.Send_PGN(SAE_J1939_Defines.STANDARD_ADDRESS_CLAIM, data, da, false, false);
        }

        /// <summary>
        /// A claim from sa: the member with that NAME is replaced, or added, and reported.
        /// </summary>
        internal void ProcessAddressClaim(byte sa, byte[] data)
        {
            if (data == null || data.Length < 8)
            {
                return;
            }
            ulong name = 0;
            for (int i = 0; i < 8; i++)
            {
                name |= (ulong)data[i] << (8 * i);
            }
            J1939_NetworkMember member = new J1939_NetworkMember() { NAME = name };
            int index = this.NetworkMembers.FindIndex(x => x.NAME == name);
            if (index < 0)
            {
                this.NetworkMembers.Add(member);
            }
            else
            {
                this.NetworkMembers[index] = member;
            }
            this.AddressClaimReceived?.Invoke(new AddressClaimReceivedEventArgs { SourceAddress = sa, NetworkMember = member });
        }
    }
}
