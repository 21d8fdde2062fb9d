/*
 * Builds one entry per configured ECU and lets the user switch between them in the list box, with
 * the SPN and DM transmitter controls showing the selected one. Setting EcuConfigs parses each
 * entry's SPN and DM transmit XML and its settings XML, registers its source address with the
 * shared multi-controller, and stores the results as strings in an EcuConfiguration bound to the
 * list box. On each selection change, the transmitters' current items, settings and expanded nodes
 * are saved into the previous entry. The newly selected entry's strings are then loaded back into
 * both controls.
 */
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939.SAE_Items;

using Zaltarix.SAE_J1939_Controls;

using RenteRa;

using AssemblyLoading;

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace LanveNix
{
    public partial class FormMultiECUs : Form
    {
        /// <summary>
        /// List bound to cb_Configs. Refresh_Name_CB rebuilds it, and the selection handler saves
        /// each ECU's state into it and restores that state from it.
        /// </summary>
        List<EcuConfiguration> m_ECU_ConfigList = new List<EcuConfiguration>();
        public FormMultiECUs()
        {
            InitializeComponent();
        }

        ZaltarixAdapterCAN_Base m_Adapter;
        public ZaltarixAdapterCAN_Base Adapter
        {
            get { return m_Adapter; }
            set { m_Adapter = value;
            }
        }

        List<TransmitterSettings> m_EcuConfigs;

        /// <summary>
        /// Assigning this rebuilds the list box at once. A null list throws on the loop's Count,
        /// and an empty list leaves the list box with no entries.
        /// </summary>
        internal List<TransmitterSettings> EcuConfigs { get => m_EcuConfigs;  set { m_EcuConfigs = value; Refresh_Name_CB(); } }

        void Refresh_Name_CB()
        {
            // A new list each time, since the list box ignores the same list assigned again.
            m_ECU_ConfigList = new List<EcuConfiguration>();

            // These two collections and the two settings objects below are reused on every pass.
            // Each pass serializes them into its own entry's strings.
            SAE_Items_SPN_Collection spn_Tx = new SAE_Items_SPN_Collection();
            SAE_Items_DM_Collection dtc_Tx = new SAE_Items_DM_Collection();

            
            DordeRelettings_SPN set_spn_tx = new DordeRelettings_SPN(zaltarix_SPN_Transmitter1);
            DordeRelettings_DM set_dm_tx = new DordeRelettings_DM(zaltarix_DM_Transmitter1);

            for (int i = 0; i < m_EcuConfigs.Count; i++)
            {
                TransmitterSettings it = m_EcuConfigs[i];

                // Parsing uses the transmitter controls' own control and data types, so it needs
                // InitializeComponent to have run first.
                LoadResultEnum spnResult = spn_Tx.FromXML(zaltarix_SPN_Transmitter1.GetControlType(), zaltarix_SPN_Transmitter1.GetDataType(), it.SPN_Tx_Data, false);
                LoadResultEnum dmResult = dtc_Tx.FromXML(zaltarix_DM_Transmitter1.GetControlType(), zaltarix_DM_Transmitter1.GetDataType(), it.DM_Tx_Data, false);


                set_spn_tx.LoadFromXML(it.SPN_UserSettingsForMultiTransmitter);
                zaltarix_SPN_Transmitter1.GroupRules.CurrentItem = set_spn_tx.SelectedGroupRules;

                set_dm_tx.LoadFromXML(it.DM_UserSettingsForMultiTransmitter);
                zaltarix_DM_Transmitter1.GroupRules.CurrentItem = set_dm_tx.SelectedGroupRules;


                // Each entry's source address is registered with the multi-controller that both
                // transmitters share. RefreshPGNs later selects it through AssignController.
                zaltarix_J1939_MultiController1.Add_SA(m_EcuConfigs[i].SourceAddress);

                EcuConfiguration cfg = new EcuConfiguration()
                {
                    SourceAddress = m_EcuConfigs[i].SourceAddress,
                    Name = m_EcuConfigs[i].NetworkName + " " + m_EcuConfigs[i].SourceAddress.ToString("X2") + " ()",

                    SPN_Collection_Out_string = spn_Tx.ToXML_string(false),
                    DTC_Collection_Out_string = dtc_Tx.ToXML_string(false),
                    Settings_SPN = set_spn_tx.ToXML_string(),
                    Settings_DM = set_dm_tx.ToXML_string(),
                };

                this.m_ECU_ConfigList.Add(cfg);
            }

            this.cb_Configs.DataSource = this.m_ECU_ConfigList;
        }

        /// <summary>
        /// The entry whose state the transmitters currently show. It is null until the first
        /// selection.
        /// </summary>
        EcuConfiguration Current_Config;

        public void Add_ECU_Config(XmlNode node)
        {
        }
        void RefreshPGNs()
        {
            // With no selected entry, nothing is loaded and the transmitters keep what they show.
            if (this.Current_Config == null)
            {
                return;
            }

            // Each transmitter is pointed at this entry's source address before its items are
            // loaded.
            zaltarix_SPN_Transmitter1.AssignController((this.Current_Config.SourceAddress));
            zaltarix_SPN_Transmitter1.TransmittedItemsFromString_XML(this.Current_Config.SPN_Collection_Out_string);
            zaltarix_DM_Transmitter1.AssignController((this.Current_Config.SourceAddress));
            zaltarix_DM_Transmitter1.TransmittedItemsFromString_XML(this.Current_Config.DTC_Collection_Out_string);

            // The stored XML is read into the control's own settings object, which is then applied
            // back to the control.
            zaltarix_SPN_Transmitter1.UserSettings.FromXML_string(this.Current_Config.Settings_SPN);
            zaltarix_SPN_Transmitter1.AssignUserSettings(zaltarix_SPN_Transmitter1.UserSettings);

            zaltarix_DM_Transmitter1.UserSettings.FromXML_string(this.Current_Config.Settings_DM);
            zaltarix_DM_Transmitter1.AssignUserSettings(zaltarix_DM_Transmitter1.UserSettings);

            // Restore expanded nodes PGN displays
            this.zaltarix_SPN_Transmitter1.SetExpandedNodes(Current_Config.ExpandedNodes_SPN);
            this.zaltarix_DM_Transmitter1.SetExpandedNodes(Current_Config.ExpandedNodes_DM);

        }
        private void cb_Configs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_Inside_RefreshView)
            {
                return;
            }

            // The outgoing entry's edits must be saved before Current_Config is reassigned. Saving
            // after the reassignment would write them into the newly selected entry.
            if (Current_Config != null)
            {
                Current_Config.Settings_SPN = zaltarix_SPN_Transmitter1.UserSettings.ToXML_string();
                Current_Config.Settings_DM = zaltarix_DM_Transmitter1.UserSettings.ToXML_string();

                Current_Config.SPN_Collection_Out_string = zaltarix_SPN_Transmitter1.SPN_Collection_Out.ToXML_string(false);
                Current_Config.DTC_Collection_Out_string = zaltarix_DM_Transmitter1.DTC_Collection_Out.ToXML_string(false);

                Current_Config.ExpandedNodes_SPN = zaltarix_SPN_Transmitter1.GetExpandedNodes();
                Current_Config.ExpandedNodes_DM = zaltarix_DM_Transmitter1.GetExpandedNodes();
            }

            // The as cast yields null when nothing is selected, and RefreshPGNs then returns
            // early.
            Current_Config = cb_Configs.SelectedItem as EcuConfiguration;

            RefreshPGNs();
        }

        /// <summary>
        /// While this is true, selection changes neither save nor load any entry's state.
        /// </summary>
        bool m_Inside_RefreshView = false;
    }
}
