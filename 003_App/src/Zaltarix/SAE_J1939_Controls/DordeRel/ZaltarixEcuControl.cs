using App.Grid;
using System.ComponentModel;
using System.Xml;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The common part of the SPN and DM transmitter controls: they show one simulated ECU, the
    /// multi-controller's ECU at the assigned source address, or without a multi-controller the
    /// transmitter of J1939_Controller; and they load the ECU's items from collection XML text.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class ZaltarixEcuControl : ZaltarixGridControl
    {
        private Zaltarix_J1939_MultiController multiController;
        internal byte boundAddress;

        internal ZaltarixEcuControl(DataGridHost grid, params string[] columns) : base(grid, columns)
        {
        }

        [Category("Zaltarix")]
        public Zaltarix_J1939_MultiController MultiController
        {
            get => this.multiController;
            set
            {
                this.multiController = value;
                this.AssignController(this.CurrentMultiControllerSA);
            }
        }

        [Category("Zaltarix")]
        public byte CurrentMultiControllerSA { get; set; }

        /// <summary>
        /// The source address of the transmitter shown.
        /// </summary>
        [Browsable(false)]
        public byte ControlSourceAddress => this.multiController != null ? this.boundAddress : (this.J1939_Controller?.ControlSourceAddress ?? CommonItems.NULL_ADDRESS);

        /// <summary>
        /// Shows the multi-controller's ECU at the source address and binds its transmitter.
        /// </summary>
        public void AssignController(byte sourceAddress)
        {
            this.CurrentMultiControllerSA = sourceAddress;
            this.boundAddress = sourceAddress;
            this.BindController();
        }

        /// <summary>
        /// Replaces the transmitted items by those of the collection XML text; empty text loads
        /// nothing.
        /// </summary>
        public void TransmittedItemsFromString_XML(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            if (this.multiController != null)
            {
                this.LoadEcuItems(this.multiController, xml);
                this.BindController();
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            this.ReplaceItems(doc.DocumentElement);
            this.RebuildGrid();
        }

        /// <summary>
        /// Hands the XML text to the multi-controller's ECU at the bound address.
        /// </summary>
        internal abstract void LoadEcuItems(Zaltarix_J1939_MultiController multi, string xml);

        /// <summary>
        /// Replaces the bound transmitter's items by those of the collection node.
        /// </summary>
        internal abstract void ReplaceItems(XmlNode node);
    }
}
