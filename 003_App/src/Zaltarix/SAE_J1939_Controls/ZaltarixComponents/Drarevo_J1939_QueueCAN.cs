/*
 * Registers as a designer component, optionally with a container, and disposes the Container it
 * creates in InitializeComponent; it holds no other state and does no work of its own.
 */
using LogicNP.CryptoLicensing;
using System.ComponentModel;

namespace Zaltarix.SAE_J1939_Controls.ZaltarixComponents
{
    [LicenseProvider(typeof(CryptoLicenseProvider))]
    public class Drarevo_J1939_QueueCAN : Component
    {
        private IContainer components;

        public Drarevo_J1939_QueueCAN()
        {
            this.InitializeComponent();
        }
        public Drarevo_J1939_QueueCAN(IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
