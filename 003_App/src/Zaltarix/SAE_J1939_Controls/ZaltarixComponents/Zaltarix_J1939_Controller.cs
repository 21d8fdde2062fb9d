/*
 * Wraps one J1939Core as a Windows Forms designer component. It exposes the core's settings as
 * properties, hands out the core's tools, relays the core's Tx_Message event, and routes incoming
 * CAN frames through a handler chosen from the license status. Three timers drive the core. A
 * thread-pool timer advances TimeStamp, periodicTimer calls ProcessPeriodic every 1000 ms, and
 * receiveTimer calls PollReceive every 15 ms until the receive thread is started. No handler is
 * chosen until the first Application.Idle event, so frames passed to ManagePacketCAN before then
 * are dropped.
 */
using App.Grid;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;
using LogicNP.CryptoLicensing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Zaltarix.SAE_J1939_Controls.ZaltarixComponents
{
    [LicenseProvider(typeof(CryptoLicenseProvider))]
    public class Zaltarix_J1939_Controller : Component, I_J1939_Controller, ISupportInitialize
    {
        /// <summary>
        /// Shared by every instance. The static constructor sets it from LicenseHolder,
        /// _cryptoLicenseProvider replaces it with the validated license, and SelectPacketHandler
        /// reads its Status.
        /// </summary>
        internal static CryptoLicense License;
        static Zaltarix_J1939_Controller()
        {
            Zaltarix_J1939_Controller.License = LicenseHolder.License;
        }

        internal NetworkManagementImpl networkManagement;
        /// <summary>
        /// Null until Application_Idle runs, then either ProcessPacket or IgnorePacket;
        /// ManagePacketCAN invokes it.
        /// </summary>
        private Action<uint, byte[], long> packetHandler;
        internal System.Threading.Timer timestampTimer;
        /// <summary>
        /// One-shot request read by the timestamp tick handlers, which zero TimeStamp and clear the
        /// flag on their next tick.
        /// </summary>
        private bool resetTimer;
        private IContainer components;
        private System.Windows.Forms.Timer timestampTickTimer;
        private System.Windows.Forms.Timer periodicTimer;
        private System.Windows.Forms.Timer receiveTimer;

        /// <summary>
        /// Created by the field initializer, so the core exists before either constructor body runs
        /// and subscribes to it.
        /// </summary>
        private J1939Core __j1939_Controller = new J1939Core();
        internal J1939Core _j1939_Controller
        {
            get
            {
                return __j1939_Controller;
            }
            set
            {
                __j1939_Controller = value;
            }
        }

        [Category("Zaltarix network")]
        public byte ControlSourceAddress
        {
            get
            {
                // Reads 254 when there is no core; otherwise the value comes straight from the
                // core.
                return (_j1939_Controller == null) ? (byte)254 : this._j1939_Controller.ControlSourceAddress;
            }
            set
            {
                // With no core the assignment is dropped and no event is raised; otherwise
                // SourceAddressChanged fires after every set, even when the value is unchanged,
                // with null event args.
                if (this._j1939_Controller != null)
                {
                    this._j1939_Controller.ControlSourceAddress = value;
                    this.SourceAddressChanged?.Invoke(this, null);
                }
            }
        }

        [Category("Zaltarix")]
        public event CAN_MessageEventHandler Tx_Message;

        [Category("Zaltarix")]
        public event EventHandler SourceAddressChanged;


        /// <summary>
        /// InitializeComponent must run first because the timestamp timer below reads
        /// timestampTickTimer.Interval. The cast throws InvalidCastException if the core returns a
        /// network management object of another type.
        /// </summary>
        public Zaltarix_J1939_Controller()
        {
            this.InitializeComponent();
            this.networkManagement = (NetworkManagementImpl)_j1939_Controller.GetNetworkManagement();
            if (this.networkManagement != null)
            {
                this.networkManagement.NAME = this.NAME;
            }
            _j1939_Controller.Tx_Message += OnCoreTxMessage;
            this._cryptoLicenseProvider();
            // This timer fires on a thread-pool thread, first after 1000 ms and then every
            // timestampTickTimer.Interval (15) ms, and each call adds that interval to TimeStamp, so
            // TimeStamp counts milliseconds.
            this.timestampTimer = new System.Threading.Timer(new TimerCallback(this.OnTimestampTimer), 10, 1000, this.timestampTickTimer.Interval);
            // Choosing the packet handler waits until the message loop first goes idle.
            Application.Idle += Application_Idle;
        }
        /// <summary>
        /// Adds itself to the container first, then does the same setup as the parameterless
        /// constructor.
        /// </summary>
        public Zaltarix_J1939_Controller(IContainer container)
        {
            container.Add(this);

            this.InitializeComponent();
            this.networkManagement = (NetworkManagementImpl)_j1939_Controller.GetNetworkManagement();
            if (this.networkManagement != null)
            {
                this.networkManagement.NAME = this.NAME;
            }
            _j1939_Controller.Tx_Message += OnCoreTxMessage;
            this._cryptoLicenseProvider();
            this.timestampTimer = new System.Threading.Timer(new TimerCallback(this.OnTimestampTimer), 10, 1000, this.timestampTickTimer.Interval);
            Application.Idle += Application_Idle;
        }


        /// <summary>
        /// DesignerSerializationVisibility.Content makes the designer serialize the member's own
        /// properties instead of replacing the object. At construction this object is handed to
        /// network management.
        /// </summary>
        private J1939_NetworkMember networkName = new J1939_NetworkMember();
        [DisplayName("J1939 NAME")]
        [Category("Zaltarix network")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public J1939_NetworkMember NAME
        {
            get
            {
                return networkName;
            }
            set
            {
                networkName = value;
            }
        }

        /// <summary>
        /// Each assignment, including the designer restoring it, pushes the whole text to the
        /// core's UpdateProp_SPN.
        /// </summary>
        private string proprietarySPNs = "";
        [Editor(typeof(ProprietarySpnEditor), typeof(UITypeEditor))]
        [Category("Zaltarix proprietary SPNs")]
        [DisplayName("Proprietary SPNs description")]
        [TypeConverter(typeof(ProprietarySpnConverter))]
        public string ProprietarySPNs
        {
            get
            {
                return this.proprietarySPNs;
            }
            set
            {
                this.proprietarySPNs = value;
                this._j1939_Controller.UpdateProp_SPN(this.proprietarySPNs);
            }
        }

        [Category("Zaltarix")]
        public bool TracerMode
        {
            get
            {
                return this._j1939_Controller.TracerMode;
            }
            set
            {
                this._j1939_Controller.TracerMode = value;
            }
        }

        [Category("Zaltarix")]
        public bool Thread_TX
        {
            get
            {
                return this._j1939_Controller.Thread_TX;
            }
            set
            {
                this._j1939_Controller.Thread_TX = value;
            }
        }

        [Category("Zaltarix")]
        public bool Thread_RX
        {
            get
            {
                return this._j1939_Controller.Thread_RX;
            }
            set
            {
                this._j1939_Controller.Thread_RX = value;
            }
        }


        /// <summary>
        /// This property and ProprietaryXmlData_String feed the same proprietary SPN update on the
        /// core through other overloads. Both are hidden from the property grid and from designer
        /// serialization.
        /// </summary>
        private XmlNode propXmlDataNode;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XmlNode ProprietaryXmlData
        {
            get
            {
                return this.propXmlDataNode;
            }
            set
            {
                this.propXmlDataNode = value;
                this._j1939_Controller.UpdateProp_SPN(this.propXmlDataNode);
            }
        }

        private string propXmlDataString;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProprietaryXmlData_String
        {
            get
            {
                return this.propXmlDataString;
            }
            set
            {
                this.propXmlDataString = value;
                this._j1939_Controller.UpdateProp_SPN(this.propXmlDataString);
            }
        }

        /// <summary>
        /// Uses the same editor as ProprietarySPNs but its own converter, and is pushed to the
        /// core's undocumented SPN update on every set.
        /// </summary>
        private string undocumentedSPNs = "";
        [Category("Zaltarix undocumented SPNs")]
        [DisplayName("Undocumented SPNs description")]
        [Editor(typeof(ProprietarySpnEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UndocumentedSpnConverter))]
        public string UndocumentedSPNs
        {
            get
            {
                return this.undocumentedSPNs;
            }
            set
            {
                this.undocumentedSPNs = value;
                this._j1939_Controller.UpdateProp_UndocumentedSPN(this.undocumentedSPNs);
            }
        }

        /// <summary>
        /// These two hidden variants mirror the proprietary XML pair but go to
        /// UpdateProp_UndocumentedSPN.
        /// </summary>
        private XmlNode undocXmlDataNode;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public XmlNode UndocumentedXmlData
        {
            get
            {
                return this.undocXmlDataNode;
            }
            set
            {
                this.undocXmlDataNode = value;
                this._j1939_Controller.UpdateProp_UndocumentedSPN(this.undocXmlDataNode);
            }
        }

        private string undocXmlDataString;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string UndocumentedXmlData_String
        {
            get
            {
                return this.undocXmlDataString;
            }
            set
            {
                this.undocXmlDataString = value;
                this._j1939_Controller.UpdateProp_UndocumentedSPN(this.undocXmlDataString);
            }
        }

        /// <summary>
        /// Returns null when there is no core; otherwise it returns the core's own list.
        /// </summary>
        public List<Manufacturer> Manufacturers
        {
            get
            {
                return this._j1939_Controller?.Manufacturers;
            }
        }

        public bool ResetTimer
        {
            get
            {
                return this.resetTimer;
            }
            set
            {
                this.resetTimer = value;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. A pending reset zeroes TimeStamp and skips the increment
        /// for that tick. Example with the 15 ms interval: three ticks give 45; setting ResetTimer
        /// then gives 0 on the next tick and 15 on the one after.
        /// </summary>
        private void OnTimestampTimer(object state)
        {
            if (this.ResetTimer)
            {
                this._j1939_Controller.TimeStamp = 0ul;
                this.ResetTimer = false;
                return;
            }
            this._j1939_Controller.TimeStamp += (ulong)this.timestampTickTimer.Interval;
        }

        /// <summary>
        /// Unsubscribes before acting so the handler runs only on the first idle event, after the
        /// constructor's license validation has set License.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;
            this.SelectPacketHandler();
        }

        /// <summary>
        /// Registers the static license with the provider, then validates through LicenseManager.
        /// LicenseManager.Validate throws LicenseException when no license is granted, which would
        /// leave the constructor. On success, the validated wrapper's license replaces the static
        /// one.
        /// </summary>
        private void _cryptoLicenseProvider()
        {
            CryptoLicenseProvider.SetLicense(typeof(Zaltarix_J1939_Controller), Zaltarix_J1939_Controller.License);
            LicenseManager.IsLicensed(typeof(Zaltarix_J1939_Controller));
            CryptoLicenseWrapper wrapper = LicenseManager.Validate(typeof(Zaltarix_J1939_Controller), this) as CryptoLicenseWrapper;
            if (wrapper != null)
            {
                Zaltarix_J1939_Controller.License = wrapper.CryptoLicense;
            }
        }

        /// <summary>
        /// Only LicenseStatus.Valid routes frames to the core. Every other status installs
        /// IgnorePacket, so frames are dropped silently.
        /// </summary>
        private void SelectPacketHandler()
        {
            if (Zaltarix_J1939_Controller.License.Status == LicenseStatus.Valid)
            {
                this.packetHandler = new Action<uint, byte[], long>(this.ProcessPacket);
                return;
            }
            this.packetHandler = new Action<uint, byte[], long>(this.IgnorePacket);
        }

        /// <summary>
        /// The designer calls BeginInit and EndInit around its property assignments. Both are
        /// empty, so each property setter acts immediately.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Forwards outgoing frames from the core to this component's subscribers; with no
        /// subscribers nothing happens.
        /// </summary>
        private void OnCoreTxMessage(CAN_MessageEventArgs e)
        {
            this.Tx_Message?.Invoke(e);
        }

        /// <summary>
        /// Each tool getter forwards to the core. GetNetworkManagement instead returns the instance
        /// cast and cached in the constructor.
        /// </summary>
        public I_PGN_Tracer Get_PGN_Tracer()
        {
            return this._j1939_Controller.Get_PGN_Tracer();
        }

        public I_PGN_Player Get_PGN_Player()
        {
            return this._j1939_Controller.Get_PGN_Player();
        }

        public I_SPN_Listener Get_SPN_Listener()
        {
            return this._j1939_Controller.Get_SPN_Listener();
        }

        public I_DM_Listener Get_DM_Listener()
        {
            return this._j1939_Controller.Get_DM_Listener();
        }

        public I_SPN_Transmitter Get_SPN_Transmitter()
        {
            return this._j1939_Controller.Get_SPN_Transmitter();
        }

        public I_PGN_Transmitter Get_PGN_Transmitter()
        {
            return this._j1939_Controller.Get_PGN_Transmitter();
        }

        public I_DM_Transmitter Get_DM_Transmitter()
        {
            return this._j1939_Controller.Get_DM_Transmitter();
        }

        public I_TP_Processor Get_TP_Processor(Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol.J1939_TP_CM_ControlModeEnum type)
        {
            return this._j1939_Controller.Get_TP_Processor(type);
        }

        public I_MemoryAccess_Tool Get_MA_Tool()
        {
            return this._j1939_Controller.Get_MA_Tool();
        }

        public I_MemoryAccess_Device Get_MA_Device()
        {
            return this._j1939_Controller.Get_MA_Device();
        }

        public I_NetworkManagement GetNetworkManagement()
        {
            return this.networkManagement;
        }

        private void ProcessPacket(uint id, byte[] data, long timeStamp)
        {
            this._j1939_Controller.ManagePacketCAN(id, data, timeStamp);
        }

        private void IgnorePacket(uint id, byte[] data, long timeStamp)
        {
        }

        /// <summary>
        /// Entry point for received frames. The null-conditional call drops frames while no handler
        /// has been chosen yet.
        /// </summary>
        public void ManagePacketCAN(uint id, byte[] data, long timeStamp)
        {
            this.packetHandler?.Invoke(id, data, timeStamp);
        }

        internal PgnInfo GetPgnInfo(uint pgn)
        {
            return this._j1939_Controller.GetPgnInfo(pgn);
        }

        internal PgnDescription GetSpnInfo(uint spn)
        {
            return this._j1939_Controller.GetSpnInfo(spn);
        }

        public void Get_SPN_Description(SPN_DescriptionEventArgs e)
        {
            this._j1939_Controller.Get_SPN_Description(e);
        }

        public void Get_PGN_Description(PGN_DescriptionEventArgs e)
        {
            this._j1939_Controller.Get_PGN_Description(e);
        }

        public Manufacturer FindManufacturer(uint code)
        {
            return this._j1939_Controller.FindManufacturer(code);
        }

        /// <summary>
        /// Same reset-or-advance logic as OnTimestampTimer, but on the UI thread when the Windows
        /// Forms timer ticks.
        /// </summary>
        private void timestampTickTimer_Tick(object sender, EventArgs e)
        {
            if (this.ResetTimer)
            {
                this._j1939_Controller.TimeStamp = 0ul;
                this.ResetTimer = false;
                return;
            }
            this._j1939_Controller.TimeStamp += (ulong)this.timestampTickTimer.Interval;
        }

        /// <summary>
        /// Fires every 1000 ms on the UI thread; the timer is enabled from construction.
        /// </summary>
        private void periodicTimer_Tick(object sender, EventArgs e)
        {
            this._j1939_Controller.ProcessPeriodic();
        }

        /// <summary>
        /// Fires every 15 ms on the UI thread while receiveTimer is enabled.
        /// </summary>
        private void receiveTimer_Tick(object sender, EventArgs e)
        {
            this._j1939_Controller.PollReceive();
        }

        public void SendAddressClaimed(byte da)
        {
            this.networkManagement.SendAddressClaimed(da);
        }

        public void StartThread_TX()
        {
            this._j1939_Controller.StartThread_TX();
        }

        public void StopThread_TX()
        {
            this._j1939_Controller.StopThread_TX();
        }

        /// <summary>
        /// Polling stops before the core's receive thread starts, so PollReceive is not also driven
        /// from the UI timer; StopThread_RX turns polling back on.
        /// </summary>
        public void StartThread_RX()
        {
            this.receiveTimer.Enabled = false;
            this._j1939_Controller.StartThread_RX();
        }

        public void StopThread_RX()
        {
            this.receiveTimer.Enabled = true;
            this._j1939_Controller.StopThread_RX();
        }

        /// <summary>
        /// With exact left at false, the core decides how loosely to match pgn and sourceAddress.
        /// </summary>
        internal PgnDefinition GetPgnEntry(uint pgn, byte sourceAddress, bool exact = false)
        {
            return this._j1939_Controller.GetPgnEntry(pgn, sourceAddress, exact);
        }

        internal Spn GetSpnEntry(uint spn, byte sourceAddress, bool exact = false)
        {
            return this._j1939_Controller.GetSpnEntry(spn, sourceAddress, exact);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing components disposes the three Windows Forms timers created in
            // InitializeComponent; the thread-pool timestamp timer is disposed beside them.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
                // The timestamp timer is disposed only on the disposing path, and only when
                // components was created.
                this.timestampTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.timestampTickTimer = new System.Windows.Forms.Timer(this.components);
            this.periodicTimer = new System.Windows.Forms.Timer(this.components);
            this.receiveTimer = new System.Windows.Forms.Timer(this.components);
            this.timestampTickTimer.Interval = 15;
            this.timestampTickTimer.Tick += new EventHandler(this.timestampTickTimer_Tick);
            this.periodicTimer.Enabled = true;
            this.periodicTimer.Interval = 1000;
            this.periodicTimer.Tick += new EventHandler(this.periodicTimer_Tick);
            this.receiveTimer.Enabled = true;
            this.receiveTimer.Interval = 15;
            this.receiveTimer.Tick += new EventHandler(this.receiveTimer_Tick);
        }
    }
}
