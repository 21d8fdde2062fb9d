/*
 * Lists the network members known to the controller's network management, one grid row per NAME.
 * BindController moves the AddressClaimReceived subscription to the current controller's network
 * management and then rebuilds. Each received claim rebuilds the whole grid on the UI thread, and
 * Clear empties the network's member list before rebuilding. The grid therefore always mirrors
 * NetworkMembers and keeps no rows of its own.
 */
using App.Grid;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Interface;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The network members whose address claims the controller received, one row per NAME with
    /// its fields and manufacturer; buttons request the address claims of all nodes and clear the
    /// list.
    /// </summary>
    public partial class Zaltarix_NetworkManager : ZaltarixGridControl
    {
        private I_NetworkManagement network;

        public Zaltarix_NetworkManager() : base(new DataGridHost(), "NAME", "Identity", "Manufacturer", "Function", "Function inst.", "ECU inst.", "Vehicle system", "System inst.", "Industry group", "Arbitrary")
        {
            this.UserSettings = new DordeRelettings(this);
            this.groupsCombo.Visible = false;
            // The null-conditional call makes the button do nothing while no network management is
            // bound.
            this.AddButton("Request address claims", (s, e) => this.network?.SendRequestForAddressClaim(255));
            this.AddButton("Clear", (s, e) => this.ClearItems());
        }

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings UserSettings { get => this.settings; set => this.settings = value; }

        public override string GetControlType() => nameof(Zaltarix_NetworkManager);

        public override string GetDataType() => J1939_NetworkMember.XML_NETWORK_MEMBER;

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_PGN();

        internal override void BindController()
        {
            if (this.network != null)
            {
                // The handler is removed from the previous network first, so rebinding never
                // leaves a second subscription that would rebuild the grid twice per claim.
                this.network.AddressClaimReceived -= this.OnAddressClaimReceived;
            }
            this.network = this.J1939_Controller?.GetNetworkManagement();
            if (this.network != null)
            {
                this.network.AddressClaimReceived += this.OnAddressClaimReceived;
            }
            // An empty status text means a network management was found; otherwise the
            // not-connected message stays until the next bind.
            this.statusLabel.Text = this.network == null ? DordeRelettings.ControllerNotConnectedMessage : "";
            this.RebuildGrid();
        }

        internal override void RebuildGrid()
        {
            this.grid.Rows.Clear();
            if (this.network == null)
            {
                return;
            }
            // The loop iterates a ToList copy of NetworkMembers rather than the live collection.
            foreach (J1939_NetworkMember member in this.network.NetworkMembers.ToList())
            {
                // The numeric code is shown when no controller is bound or no manufacturer
                // matches, e.g. code 123 shows as "123".
                string manufacturer = this.J1939_Controller?.FindManufacturer(member.ManufacturerCode)?.Name ?? member.ManufacturerCode.ToString();
                // X16 writes NAME in upper-case hex padded to at least 16 digits, e.g. 0x1A
                // becomes 000000000000001A.
                this.grid.Rows.Add(member.NAME.ToString("X16"), member.IdentityNumber, manufacturer, member.Function, member.FunctionInstance,
                    member.ECU_Instance, member.VehicleSystem, member.VehicleSystemInstance, member.IndustryGroup, member.ArbitraryAddressCapable);
            }
        }

        internal override void ClearItems()
        {
            this.network?.Clear();
            this.RebuildGrid();
        }

        private void OnAddressClaimReceived(AddressClaimReceivedEventArgs e)
        {
            // The rebuild goes through RunOnUi because WinForms controls may only be changed from
            // the thread that owns them.
            this.RunOnUi(this.RebuildGrid);
        }
    }
}
