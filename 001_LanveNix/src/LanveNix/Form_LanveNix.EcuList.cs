using System;
using System.Windows.Forms;
using System.ComponentModel;
using Zaltarix;
using Zaltarix.SAE_J1939;
using AssemblyLoading;

namespace LanveNix
{
    public partial class Form_LanveNix : Form
    {
        #region Form methods

        /// <summary>  
        /// override the form dispose method so we can remove the CAN bus connection
        /// </summary>  
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void OnEditEcuClick(object sender, EventArgs e)
        {
			if (currentItem == null) return;
			// The current unit is changed in place, and only when the dialog returns OK.
			EcuConfiguration ecuID = currentItem;
			byte sa = ecuID.SourceAddress;
			// The editors' state (NAME, items, transmit modes) is taken into the unit first.
			CaptureCurrentSettings();
			FormEditECU fee = new FormEditECU();
			fee.NameECU =  ecuID.Name;
			fee.SourceAddress = ecuID.SourceAddress;
			fee.SPN_TX_Visible = ecuID.SPN_Tx_Visible;
			fee.DM_TX_Visible = ecuID.DM_Tx_Visible;
			fee.TopColor = ecuID.TopColor;
			fee.NetworkMemberString = ecuID.NetworMemberString;
			fee.Manufacturers = controller.Manufacturers;
			if (fee.ShowDialog() == DialogResult.OK)
			{
				// The copy-settings boxes list the ECUs by name, so the new name replaces the old.
				int k = comboSpnSettingsEcu.Items.IndexOf(ecuID.Name);
				if (k >= 0) comboSpnSettingsEcu.Items[k] = fee.NameECU;
				k = comboDmSettingsEcu.Items.IndexOf(ecuID.Name);
				if (k >= 0) comboDmSettingsEcu.Items[k] = fee.NameECU;
				ecuID.Name = fee.NameECU;
				ecuID.SourceAddress = fee.SourceAddress;
				ecuID.SPN_Tx_Visible = fee.SPN_TX_Visible;
				ecuID.DM_Tx_Visible = fee.DM_TX_Visible;
				ecuID.TopColor = fee.TopColor;
				ecuID.NetworMemberString = fee.NetworkMemberString;
				networkMember.FromXML_string(ecuID.NetworMemberString);
				if (ecuID.SourceAddress != sa)
				{
					// The simulated ECU (the object the macro builder holds) moves to the new
					// address, unless another listed ECU still uses the old one; its items are
					// loaded there again so they go out from the new address.
					if (ecuList.Exists(x => x.SourceAddress == sa)) multiController.Add_SA(ecuID.SourceAddress); else multiController.Move_SA(sa, ecuID.SourceAddress);
					multiController.TransmittedItemsFromString_XML_SPN(ecuID.SourceAddress, ecuID.SPN_Collection_Out_string);
					multiController.TransmittedItemsFromString_XML_DM(ecuID.SourceAddress, ecuID.DTC_Collection_Out_string);
				}
				multiController.Set_NAME(ecuID.SourceAddress, ecuID.NetworMemberString);
				ecuID.DisplayName = ecuID.Describe(checkBoxHexMode.Checked);
				// Clearing DisplayMember and setting it again makes the list box re-read
				// DisplayName. Setting the same value alone does not refresh the shown text.
				// Under Mono the list shows it only once repainted.
				ecuListBox.DisplayMember = "";
				ecuListBox.DisplayMember = "DisplayName";
				ecuListBox.Invalidate();
				// The transmitters and the label show the ECU under its new name and address.
				ApplyNodeSettings();
			}
		}

		private void OnAddEcuClick(object sender, EventArgs e)
		{
			EcuConfiguration ecuID = new EcuConfiguration();
			FormEditECU fee = new FormEditECU();
			fee.NameECU = ecuID.Name;
			fee.SourceAddress = ecuID.SourceAddress;
			fee.SPN_TX_Visible = ecuID.SPN_Tx_Visible;
			fee.DM_TX_Visible = ecuID.DM_Tx_Visible;
			fee.TopColor = ecuID.TopColor;
			fee.NetworkMemberString = ecuID.NetworMemberString;
			fee.Manufacturers = controller.Manufacturers;
			if (fee.ShowDialog() == DialogResult.OK)
			{
				ecuID.Name = fee.NameECU;
				ecuID.SourceAddress = fee.SourceAddress;
				ecuID.SPN_Tx_Visible = fee.SPN_TX_Visible;
				ecuID.DM_Tx_Visible = fee.DM_TX_Visible;
				ecuID.TopColor = fee.TopColor;
				ecuID.NetworMemberString = fee.NetworkMemberString;
				ecuID.DisplayName = ecuID.Describe(checkBoxHexMode.Checked);
				multiController.Add_SA(ecuID.SourceAddress);
				multiController.Set_NAME(ecuID.SourceAddress, ecuID.NetworMemberString);
				comboSpnSettingsEcu.Items.Add(ecuID.Name);
				comboDmSettingsEcu.Items.Add(ecuID.Name);
				macroBuilder.AddEcu(ecuID.Name, ecuID.SourceAddress);
				ecuList.Add(ecuID);
				ecuListBox.Items.Add(ecuID);
				// Add appends, so selecting the last entry shows the new unit.
				ecuListBox.SelectedIndex = ecuListBox.Items.Count - 1;
				this.mainTabControl.Enabled = true;
			}
		}

		private void OnEditNetworkMemberClick(object sender, EventArgs e)
		{
			if (currentItem == null) return;
			FormNAME fn = new FormNAME();
			fn.NetworkMemberString = currentItem.NetworMemberString;
			fn.Manufacturers = controller.Manufacturers;
			if (fn.ShowDialog() == DialogResult.OK)
			{
				networkMember.FromXML_string(fn.NetworkMemberString);
				currentItem.NetworMemberString = fn.NetworkMemberString;
				multiController.Set_NAME(currentItem.SourceAddress, fn.NetworkMemberString);
				networkMember.MemberManufacturer = FindManufacturerByCode(networkMember.ManufacturerCode);
				// Falls back to "Unknown" when no manufacturer matches the code.
				string Name = networkMember.MemberManufacturer?.Name ?? "Unknown";
				// The source address is shown as two hex digits, for example 249 as "F9".
				infoLabel.Text = currentItem.Name + "(" + currentItem.SourceAddress.ToString("X2") + ") " + Name;
			}
		}

		private void OnRemoveEcuClick(object sender, EventArgs e)
        {
			FormZaltarixMessage fam = new FormZaltarixMessage("Do you wish to delete or just hide the ECU?", "Delete ECU", MessageEnum.YesCancelNo);
			if(fam.ShowDialog() == DialogResult.Yes )
			{
				if (currentItem != null)
				{
					// The address stays simulated while another listed ECU uses it.
					if (!ecuList.Exists(x => x != currentItem && x.SourceAddress == currentItem.SourceAddress)) multiController.Remove_SA(currentItem.SourceAddress);
					comboSpnSettingsEcu.Items.Remove(currentItem.Name);
					comboDmSettingsEcu.Items.Remove(currentItem.Name);
				}
				ecuList.Remove(currentItem);
				ecuListBox.Items.Remove(currentItem);
				// The first unit is made current and selected only when units remain.
				if (ecuListBox.Items.Count > 0)
				{
					currentItem = null;
					ecuListBox.SelectedIndex = 0;
				}
			}
		}

		private void RebuildEcuListBox()
        {
			// ecuList is sorted first, so the box is refilled in the sorted order.
			ecuList.Sort();
			ecuListBox.Items.Clear();
			for(int i=0;i< ecuList.Count;i++)
            {
				ecuListBox.Items.Add(ecuList[i]);
            }
		}

		/// <summary>
		/// direction is added to the selected index. With no selection, or a target outside the
		/// list, nothing moves. For example, index 0 with direction -1 gives -1 and returns.
		/// </summary>
		private void MoveSelectedItem(ListBox listBox, int direction)
		{
			// Checking selected item
			if (listBox.SelectedItem == null || listBox.SelectedIndex < 0)
				return; // No selected item - nothing to do

			// Calculate new index using move direction
			int newIndex = listBox.SelectedIndex + direction;

			// Checking bounds of the range
			if (newIndex < 0 || newIndex >= listBox.Items.Count)
				return; // Index out of range - nothing to do

			// The item is kept first because SelectedItem becomes null once it is removed from the
			// list.
			object selected = listBox.SelectedItem;

			// Removing removable element
			listBox.Items.Remove(selected);
			// Insert it in new position
			listBox.Items.Insert(newIndex, selected);
			// Restore selection
			listBox.SetSelected(newIndex, true);
		}

		private void OnMoveUpClick(object sender, EventArgs e)
		{
			MoveSelectedItem(ecuListBox, -1);
			// ecuList is refilled from the list box so its order matches the order now shown.
			ecuList.Clear();
			for (int i =0; i< ecuListBox.Items.Count; i++)
			{
				ecuList.Add((EcuConfiguration)ecuListBox.Items[i]);
			}
		}

		private void OnMoveDownClick(object sender, EventArgs e)
		{
			MoveSelectedItem(ecuListBox, 1);
			ecuList.Clear();
			for (int i = 0; i < ecuListBox.Items.Count; i++)
			{
				ecuList.Add((EcuConfiguration)ecuListBox.Items[i]);
			}
		}
        #endregion
    }
}
